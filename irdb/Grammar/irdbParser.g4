/*
 * irdbParser.g4 - the SQL language of irdb (combined grammar: parser + lexer).
 *
 * The parser rules build the program objects the executor runs (InMemoryProgram and its statements,
 * QueryList, InMemoryQuery, QueryTable, QueryJoin, SelectColumn, Expression, WhereExpression ...)
 * in embedded actions. Entry rules called from the library:
 *   parseProgram(variables, context).program   InMemoryDatabase.parseQuery
 *   select(variables, context).queryList       InMemoryDatabase.prepareQuery (called with null, null)
 *   mainquery().query                          ParquetIRDBConn.parseSql
 *   parseSPVars().spParams                     ExecStatement.parseParams (the @params of sp_executesql)
 *   tableLabel(context).text2                  InMemoryProgramContext.parseTempTable
 *
 * The token types, the lexer rule order and the 4 lexer actions must stay as they are: the lexer's
 * hand-kept partial class (irdbParser.Lexer.cs) holds the token numbers and the Action() switch
 * (rule indexes 317, 318, 332, 333). Parser rules use no literal other than '.', which is T__0.
 * See REGENERATE.txt for the command that generates irdbParserParser.cs and the lexer's static part.
 */
grammar irdbParser;

@lexer::header {using System;}

@lexer::members {
	public void Recover(LexerNoViableAltException e) {
		throw new SystemException("I quit!\n" + e);
	}
}

@parser::header {
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Globalization;
}

@parser::members {
	// the variables and the program context of the batch being parsed; set by parseProgram and select
	// (when given), read by the rules that take no arguments (mainquery, dbfield, ...)
	private ConcurrentDictionary<string, ImpVar> vars;
	private InMemoryProgramContext ctx;

	// a table name (#temp table, registered label) as the program context stores it
	private string transform(string name) {
		if (ctx == null)
			return name;
		return ctx.transformTableName(name);
	}

	// source text from start up to the last token read, as written (with its spaces and comments;
	// empty when nothing was read)
	private string textFrom(IToken start) {
		IToken stop = _input.Lt(-1);
		if (start == null || stop == null || stop.TokenIndex < start.TokenIndex)
			return "";
		return start.InputStream.GetText(Interval.Of(start.StartIndex, stop.StopIndex));
	}

	// 'it''s' -> it's
	private static string unquote(string literal) {
		return literal.Substring(1, literal.Length - 2).Replace("''", "'");
	}

	private static Expression intExp(string text) {
		Expression exp = new Expression();
		int i;
		long l;
		if (int.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out i))
			exp.setIntConst(i);
		else if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
			exp.setLongConst(l);
		else
			exp.setDecimalConst(decimal.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture));
		return exp;
	}

	private static Expression realExp(string text) {
		Expression exp = new Expression();
		exp.setRealConst(double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture));
		return exp;
	}

	private static Expression stringExp(string value) {
		Expression exp = new Expression();
		exp.setStringConst(value);
		return exp;
	}

	private static Expression nullExp() {
		Expression exp = new Expression();
		exp.setNull();
		return exp;
	}

	private static Expression dateExp(string value) {
		DateTime date;
		if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			throw new CustomParseException("Could not parse date/time literal '" + value + "'.");
		Expression exp = new Expression();
		exp.setDateConst(date);
		return exp;
	}

	private static Expression arithmetic(ExpOp op, Expression p1, Expression p2) {
		Expression exp = new Expression();
		exp.setArithmetic(op, p1, p2);
		return exp;
	}

	private static Expression func1(FuncOp_1P op, Expression p1) {
		Expression exp = new Expression();
		exp.setFuncOp_1P(op, p1);
		return exp;
	}

	private static Expression func2(FuncOp_2P op, Expression p1, Expression p2) {
		Expression exp = new Expression();
		exp.setFuncOp_2P(op, p1, p2);
		return exp;
	}

	private static Expression func3(FuncOp_3P op, Expression p1, Expression p2, Expression p3) {
		Expression exp = new Expression();
		exp.setFuncOp_3P(op, p1, p2, p3);
		return exp;
	}

	private static Expression funcN(FuncOp_NP op, List<Expression> parameters) {
		Expression exp = new Expression();
		exp.setFuncOp_NP(op, parameters);
		return exp;
	}

	private static Expression comp(ExpComp op, Expression p1, Expression p2) {
		Expression exp = new Expression();
		exp.setComp(op, p1, p2);
		return exp;
	}

	private static Expression caseExp(WhereExpression condition, Expression thenExp, Expression elseExp) {
		Expression exp = new Expression();
		exp.setCaseStatement(condition, thenExp, elseExp);
		return exp;
	}

	private static Expression aggExp(AggExpression agg) {
		Expression exp = new Expression();
		exp.setAggExpression(agg);
		return exp;
	}

	private static WhereExpression predicateWhere(Expression predicate) {
		WhereExpression where = new WhereExpression();
		where.setPredicate(predicate);
		return where;
	}

	private static WhereExpression logicWhere(ExpLogic logic, WhereExpression w1, WhereExpression w2) {
		WhereExpression where = new WhereExpression();
		where.setLogic(logic, w1, w2);
		return where;
	}

	// x IN (a, b, c): one equality per value, held as an OR list (OrListSimplifier works on it)
	private static WhereExpression inListWhere(Expression exp, List<Expression> values) {
		WhereExpression where = new WhereExpression();
		where.logic = ExpLogic.OR_LIST;
		where.predicates = new List<WhereExpression>();
		for (int i = 0; i < values.Count; i++)
		{
			WhereExpression member = predicateWhere(comp(ExpComp.EQ, i == 0 ? exp : Expression.Clone(exp), values[i]));
			member.logic = ExpLogic.CONDITION;
			where.predicates.Add(member);
		}
		return where;
	}

	// EXISTS ( query ): ( SELECT COUNT ( * ) FROM ( query ) AS alias ) > 0. A single query that neither groups,
	// aggregates, takes distinct rows nor limits them is counted over its own tables and WHERE instead
	// ( SELECT COUNT ( * ) FROM its tables WHERE its condition ), so that a condition on the outer query's
	// fields keeps it a correlated subquery of the outer query.
	private static WhereExpression existsWhere(QueryList queryList) {
		Expression one = new Expression();
		one.setIntConst(1);
		SelectColumn count = new SelectColumn();
		count.setAggExpression(new AggExpression(AggOp.COUNT, one));
		InMemoryQuery countQuery = queryList.getQueryCount() == 1 ? queryList.getQuery0() : null;
		if (countQuery != null && (countQuery.getGroupBy().Count > 0 || countQuery.getHaving() != null || countQuery.isCompoundAggregate()
				|| countQuery.isDistinct() || countQuery.containLimit() || countQuery.getColumns().Exists(c => c.containsAgg())))
			countQuery = null;
		if (countQuery != null) {
			countQuery.getColumns().Clear();
			countQuery.clearOrderBy();
		} else {
			QueryTable source = new QueryTable();
			source.setQueryList(queryList, "__exists_subquery");
			countQuery = new InMemoryQuery();
			countQuery.addTable(source);
		}
		countQuery.addColumn(count);
		Expression rowCount = new Expression();
		rowCount.setSubquery(countQuery);
		Expression zero = new Expression();
		zero.setIntConst(0);
		return predicateWhere(comp(ExpComp.GT, rowCount, zero));
	}

	// the value an aggregate OVER (...) takes of each row when it is a plain window aggregate, by its
	// over clause: x of SUM|MIN|MAX ( x ) OVER (...), 1 of COUNT ( * ) OVER (...)
	private Dictionary<OverClause, Expression> windowValues = new Dictionary<OverClause, Expression>();

	// In a query that is not an aggregate query (no GROUP BY, HAVING or grouping sets, no other aggregate
	// column), a column SUM|MIN|MAX|COUNT(*) ... OVER (...) is a plain window aggregate of the rows: the
	// column keeps the row's value (AggOp.NONE) and its over clause sums it or takes its min or max.
	// SelectColumn prints it as SUM ( x) OVER (...), which comes back here the same.
	private void plainWindowColumns(InMemoryQuery query) {
		if (query.getGroupBy().Count > 0 || query.getHaving() != null || query.isCompoundAggregate())
			return;
		List<SelectColumn> windowColumns = new List<SelectColumn>();
		foreach (SelectColumn column in query.getColumns()) {
			if (column.overClause != null && windowValues.ContainsKey(column.overClause))
				windowColumns.Add(column);
			else if (column.containsAgg())
				return;
		}
		foreach (SelectColumn column in windowColumns)
			column.setAggExpression(new AggExpression(AggOp.NONE, windowValues[column.overClause], column.overClause));
	}

	// CASE WHEN exp IS NULL THEN ifNull ELSE exp END
	private static Expression ifNullExp(Expression exp, Expression ifNull) {
		WhereExpression isNull = predicateWhere(comp(ExpComp.EQ, Expression.Clone(exp), nullExp()));
		return caseExp(isNull, ifNull, exp);
	}

	// a @variable read in an expression; its value is bound when the program runs (substituteVars)
	private static Expression variableExp(string name) {
		Expression exp = new Expression();
		exp.setVariable(name);
		return exp;
	}

	// a ? placeholder of a prepared query (QueryList.countQueryParams / substituteParams)
	private static Expression queryParamExp() {
		Expression exp = new Expression();
		exp.setQueryParam();
		return exp;
	}

	// * or alias.*
	private static Expression selectAllExp(string alias) {
		Expression exp = new Expression();
		if (alias == null)
			exp.setSelectAll();
		else
			exp.setSelectAll(alias);
		return exp;
	}

	// (a, b) as one value, e.g. COUNT(DISTINCT a, b)
	private static Expression listExp(List<Expression> items) {
		Expression exp = new Expression();
		exp.setList(items);
		return exp;
	}

	// a call of a stored (scalar) function
	private static Expression scalarFunctionExp(string functionName, List<Expression> parameters) {
		FunctionCall call = new FunctionCall();
		call.setFunctionName(functionName);
		foreach (Expression parameter in parameters)
			call.addFunctionExp(parameter);
		Expression exp = new Expression();
		exp.setScalarFunction(call);
		return exp;
	}

	// the WHERE / GROUP BY / HAVING written inside an aggregate: SUM ( x WHERE c GROUP BY a HAVING h )
	private static void setAggInner(Expression exp, WhereExpression where, List<Expression> groupBy, WhereExpression having) {
		if (where != null)
			exp.setWhere(where);
		if (groupBy != null || having != null)
			exp.setGroupByHaving(groupBy, having);
	}

	// the conversion a CAST / CONVERT to a column type does
	private static FuncOp_1P castOp(string dotnetType) {
		switch (dotnetType) {
			case "System.String": return FuncOp_1P.CSTR;
			case "System.DateTime": return FuncOp_1P.CDATE;
			case "System.Boolean": return FuncOp_1P.CAST_AS_BOOL;
			case "System.Byte": return FuncOp_1P.CAST_AS_BYTE;
			case "System.Int16": return FuncOp_1P.CAST_AS_SHORT;
			case "System.Int32": return FuncOp_1P.CAST_AS_INT;
			case "System.Int64": return FuncOp_1P.CAST_AS_LONG;
			case "System.Single": return FuncOp_1P.CAST_AS_SINGLE;
			case "System.Double": return FuncOp_1P.CAST_AS_DOUBLE;
			case "System.Decimal": return FuncOp_1P.CAST_AS_DECIMAL;
			case "System.Guid": return FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER;
			case "System.Float[]": return FuncOp_1P.CAST_AS_VECTOR;
		}
		throw new CustomParseException("Cannot convert to type " + dotnetType);
	}

	// CAST / CONVERT of an expression; a date or guid written as an ISO string constant becomes a constant
	// (the form Expression prints them in: CAST ( 'yyyy-MM-dd HH:mm:ss.fff' AS DATETIME ))
	private static readonly string[] isoDateFormats = {
		"yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff"
	};

	private static Expression castExp(string dotnetType, Expression exp) {
		if (exp.getExpOp() == ExpOp.STRINGCONST && exp.getStringConst() != null) {
			if (dotnetType == "System.DateTime") {
				DateTime date;
				if (DateTime.TryParseExact(exp.getStringConst().Trim(), isoDateFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
					Expression dateConst = new Expression();
					dateConst.setDateConst(date);
					return dateConst;
				}
			} else if (dotnetType == "System.Guid") {
				Guid guid;
				if (Guid.TryParse(exp.getStringConst().Trim(), out guid)) {
					Expression guidConst = new Expression();
					guidConst.setGuidConst(guid);
					return guidConst;
				}
			}
		}
		return func1(castOp(dotnetType), exp);
	}

	// SAFECAST: like CAST, but a value that does not convert gives NULL
	private static FuncOp_1P safeCastOp(string dotnetType) {
		switch (dotnetType) {
			case "System.String": return FuncOp_1P.SAFECAST_AS_STR;
			case "System.DateTime": return FuncOp_1P.SAFECAST_AS_DATE;
			case "System.Boolean": return FuncOp_1P.SAFECAST_AS_BOOL;
			case "System.Byte": return FuncOp_1P.SAFECAST_AS_BYTE;
			case "System.Int16": return FuncOp_1P.SAFECAST_AS_SHORT;
			case "System.Int32": return FuncOp_1P.SAFECAST_AS_INT;
			case "System.Int64": return FuncOp_1P.SAFECAST_AS_LONG;
			case "System.Single": return FuncOp_1P.SAFECAST_AS_SINGLE;
			case "System.Double": return FuncOp_1P.SAFECAST_AS_DOUBLE;
			case "System.Decimal": return FuncOp_1P.SAFECAST_AS_DECIMAL;
			case "System.Guid": return FuncOp_1P.SAFECAST_AS_UNIQUEIDENTIFIER;
			case "System.Float[]": return FuncOp_1P.SAFECAST_AS_VECTOR;
		}
		throw new CustomParseException("Cannot convert to type " + dotnetType);
	}

	// a sub-program (body of IF/ELSE, WHILE, TRY/CATCH, procedure, function)
	private InMemoryProgram subProgram() {
		InMemoryProgram program = new InMemoryProgram(ctx);
		program.masterProgram = false;
		return program;
	}
}

/* ======================================================================================
 * Program and statements
 * ====================================================================================== */

parseProgram[ConcurrentDictionary<string, ImpVar> variables, InMemoryProgramContext context] returns [InMemoryProgram program]
@init {
	vars = $variables;
	ctx = $context;
	$program = new InMemoryProgram($context);
}
	: parseProgram2[$program]* EOF
	;

// one statement
parseProgram2[InMemoryProgram program]
	: selectStatement[$program]
	| withStatement[$program]
	| setQueryLog[$program]
	| setCalendarWeekRule[$program]
	| setQueryLimit[$program]
	| setStatement[$program]
	| dropTableStatement[$program]
	| dropProcedureStatement[$program]
	| dropFunctionStatement[$program]
	| dropViewStatement[$program]
	| alterTableSetVolatileStatement[$program]
	| deletequery[$program]
	| updateQuery[$program]
	| declareStatement[$program]
	| returnStatement[$program]
	| printStatement[$program]
	| breakpointStatement[$program]
	| createProcedure[$program]
	| createFunction[$program]
	| createView[$program]
	| createView2[$program]
	| columnizeStatement[$program]
	| createClusteredIndexStatement[$program]
	| createTableStatement[$program]
	| insertStatement[$program]
	| ifStatement[$program]
	| tryCatchStatement[$program]
	| whileStatement[$program]
	| execDynamicStatement[$program]
	| execStatement[$program]
	| BREAK { $program.addBreakStatement(); }
	| CONTINUE { $program.addContinueStatement(); }
	;

// body of a WHILE loop: a BEGIN ... END block or one statement
parseProgram3w returns [InMemoryProgram program]
@init { $program = subProgram(); }
	: BEGIN parseProgram2[$program]* END
	| parseProgram2[$program]
	;

// body of IF / ELSE: a BEGIN ... END block or one statement
parseProgram3 returns [InMemoryProgram program]
@init { $program = subProgram(); }
	: BEGIN parseProgram2[$program]* END
	| parseProgram2[$program]
	;

// queries joined by set operators; one QueryList holds one set operator for all its queries
select[ConcurrentDictionary<string, ImpVar> variables, InMemoryProgramContext context] returns [QueryList queryList]
@init {
	if ($variables != null)
		vars = $variables;
	if ($context != null)
		ctx = $context;
	$queryList = new QueryList();
	$queryList.setSetOp(SetOperation.NONE);
	SetOperation op = SetOperation.NONE;
}
	: q1=mainquery { $queryList.addQuery($q1.query); }
	  (
	    ( UNION ALL NOLASTNULL { op = SetOperation.UNION_ALL_NOLASTNULL; }
	    | UNION ALL { op = SetOperation.UNION_ALL; }
	    | UNION { op = SetOperation.UNION; }
	    | INTERSECT { op = SetOperation.INTERSECT; }
	    | EXCEPT { op = SetOperation.EXCEPT; }
	    | MINUS_ { op = SetOperation.EXCEPT; }
	    )
	    q2=mainquery { $queryList.addQuery($q2.query); $queryList.setSetOp(op); }
	  )*
	;

setQueryLog[InMemoryProgram program]
	: SET QUERYLOG INTEGER { $program.addSetQueryLog(int.Parse($INTEGER.text, CultureInfo.InvariantCulture)); }
	;

setCalendarWeekRule[InMemoryProgram program]
	: SET CALENDARWEEKRULE INTEGER { $program.addSetCalendarWeekRule(int.Parse($INTEGER.text, CultureInfo.InvariantCulture)); }
	;

setQueryLimit[InMemoryProgram program]
	: SET QUERYLIMIT INTEGER { $program.addSetQueryLimit(int.Parse($INTEGER.text, CultureInfo.InvariantCulture)); }
	;

// WITH [RECURSIVE] name AS ( query ) [, name AS ( query )]...; a query of the list that reads the
// WITH table itself is a recursive member (run again until it returns no rows)
withStatement[InMemoryProgram program]
	: WITH RECURSIVE? label AS LPAREN select[vars, ctx] RPAREN
	  {
		WithStatement withStatement = new WithStatement();
		withStatement.setTableName($label.text2);
		foreach (InMemoryQuery query in $select.queryList.getQueries()) {
			foreach (QueryTable table in query.tables) {
				if (table.getTableName() != null && string.Compare(table.getTableName(), $label.text2, StringComparison.OrdinalIgnoreCase) == 0)
					query.setRecursive();
			}
		}
		withStatement.setQueryList($select.queryList);
		$program.addWithStatement(withStatement);
	  }
	  withStatement2[$program]*
	;

withStatement2[InMemoryProgram program]
	: COMMA label AS LPAREN select[vars, ctx] RPAREN
	  {
		WithStatement withStatement = new WithStatement();
		withStatement.setTableName($label.text2);
		foreach (InMemoryQuery query in $select.queryList.getQueries()) {
			foreach (QueryTable table in query.tables) {
				if (table.getTableName() != null && string.Compare(table.getTableName(), $label.text2, StringComparison.OrdinalIgnoreCase) == 0)
					query.setRecursive();
			}
		}
		withStatement.setQueryList($select.queryList);
		$program.addWithStatement(withStatement);
	  }
	;

selectStatement[InMemoryProgram program]
	: select[vars, ctx] { $program.addSelectStatement($select.queryList); }
	;

dropTableStatement[InMemoryProgram program]
	: DROP TABLE tableLabel[ctx] { $program.addDropTableStatement($tableLabel.text2); }
	;

dropProcedureStatement[InMemoryProgram program]
	: DROP PROCEDURE label { $program.addDropProcedureStatement($label.text2); }
	;

dropFunctionStatement[InMemoryProgram program]
	: DROP FUNCTION label { $program.addDropFunctionStatement($label.text2); }
	;

dropViewStatement[InMemoryProgram program]
	: DROP VIEW label { $program.addDropViewStatement($label.text2); }
	;

alterTableSetVolatileStatement[InMemoryProgram program]
	: ALTER TABLE tableLabel[ctx] SET VOLATILE expression
	  { $program.addAlterTableSetVolatileStatement(new AlterTableSetVolatileStatement($tableLabel.text2, $expression.exp)); }
	;

deletequery[InMemoryProgram program]
@init {
	InMemoryQuery query = new InMemoryQuery();
	query.statementType = StatementType.DELETE;
}
	: DELETE FROM? tableclause[query] (whereclause { query.setWhere($whereclause.where); })?
	  { $program.addDeleteStatement(query); }
	;

// UPDATE t [joins] SET c = e, ... [FROM ...] [WHERE ...]: one column per assignment, named after the column it sets
updateQuery[InMemoryProgram program]
@init {
	InMemoryQuery query = new InMemoryQuery();
	query.statementType = StatementType.UPDATE;
}
	: UPDATE tableclause[query] SET fieldclauseUpdate[query] (FROM tableclause[query])? (whereclause { query.setWhere($whereclause.where); })?
	  { $program.addUpdateStatement(query); }
	;

// DECLARE @a int [= e], @b varchar(10) ...
declareStatement[InMemoryProgram program]
	: DECLARE declareOne=AT_LABEL AS? t1=impDatatype
	  { $program.addDeclareStatement(new DeclareStatement($declareOne.text, $t1.type)); }
	  (EQ e1=expression { $program.addSetStatement(new SetStatement($declareOne.text, $e1.exp)); })?
	  ( COMMA declareNext=AT_LABEL AS? t2=impDatatype
	    { $program.addDeclareStatement(new DeclareStatement($declareNext.text, $t2.type)); }
	    (EQ e2=expression { $program.addSetStatement(new SetStatement($declareNext.text, $e2.exp)); })?
	  )*
	;

setStatement[InMemoryProgram program]
	: SET AT_LABEL EQ expression { $program.addSetStatement(new SetStatement($AT_LABEL.text, $expression.exp)); }
	;

returnStatement[InMemoryProgram program]
	: RETURN expression { $program.addReturnStatement(new ReturnStatement($expression.exp)); }
	| RETURN { $program.addReturnStatement(new ReturnStatement()); }
	;

printStatement[InMemoryProgram program]
	: PRINT expression { $program.addPrintStatement(new PrintStatement($expression.exp)); }
	;

breakpointStatement[InMemoryProgram program]
	: BREAKPOINT { $program.addBreakpointStatement(); }
	;

// CREATE PROCEDURE name [(] @p type [= default], ... [)] AS body
// body: BEGIN statements END, or the statements up to the end of the batch
createProcedure[InMemoryProgram program]
@init {
	StoredProcedure procedure = new StoredProcedure();
	InMemoryProgram body = subProgram();
	IToken bodyStart = null;
	string bodyText = "";
}
	: CREATE PROCEDURE label
	  ( LPAREN p1=createProcedure2 { procedure.addVariable($p1.name, $p1.type, $p1.defaultValue); }
	    (COMMA p2=createProcedure2 { procedure.addVariable($p2.name, $p2.type, $p2.defaultValue); })* RPAREN
	  | p3=createProcedure2 { procedure.addVariable($p3.name, $p3.type, $p3.defaultValue); }
	    (COMMA p4=createProcedure2 { procedure.addVariable($p4.name, $p4.type, $p4.defaultValue); })*
	  )?
	  AS
	  ( BEGIN { bodyStart = _input.Lt(1); } parseProgram2[body]* { bodyText = textFrom(bodyStart); } END
	  | { bodyStart = _input.Lt(1); } parseProgram2[body]+ { bodyText = textFrom(bodyStart); }
	  )
	  {
		procedure.setProcedure($label.text2, body);
		procedure.setBodyText(bodyText);
		procedure.setProgText(textFrom($start));
		$program.addCreateProcedure(procedure);
	  }
	;

// one parameter of a procedure or function: @name [AS] type [= default]
createProcedure2 returns [string name, ImpDataTypes type, Expression defaultValue]
	: AT_LABEL AS? impDatatype (EQ expression { $defaultValue = $expression.exp; })?
	  { $name = $AT_LABEL.text; $type = $impDatatype.type; }
	;

// CREATE FUNCTION name ( params ) RETURNS TABLE AS RETURN ( query )   (inline table function)
// CREATE FUNCTION name ( params ) RETURNS @t TABLE ( ... ) | RETURNS type ...   (see createFunction2)
createFunction[InMemoryProgram program]
@init {
	StoredFunction function = new StoredFunction();
}
	: CREATE FUNCTION label { function.setFunctionName($label.text2); }
	  LPAREN
	  ( p1=createProcedure2 { function.addVariable($p1.name, $p1.type, $p1.defaultValue); }
	    (COMMA p2=createProcedure2 { function.addVariable($p2.name, $p2.type, $p2.defaultValue); })*
	  )?
	  RPAREN
	  ( RETURNS TABLE AS RETURN? ( LPAREN s1=select[vars, ctx] RPAREN { function.setFunction($label.text2, $s1.queryList); }
	                             | s2=select[vars, ctx] { function.setFunction($label.text2, $s2.queryList); }
	                             )
	    { function.setFunctionType(StoredFunctionType.INLINE_TABLE_VALUE); }
	  | createFunction2[function]
	  )
	  {
		function.setProgText(textFrom($start));
		$program.addCreateFunction(function);
	  }
	;

// RETURNS @t TABLE ( col type [DEFAULT e], ... ) [CACHEABLE] AS BEGIN statements END   (multi-statement table function)
// RETURNS type [CACHEABLE] AS BEGIN statements END                                   (scalar function)
createFunction2[StoredFunction function]
@init {
	InMemoryProgram body = subProgram();
	IToken bodyStart = null;
	string bodyText = "";
	Expression defaultValue = null;
}
	: RETURNS AT_LABEL TABLE LPAREN
	  c1=label d1=createTableDatatype { defaultValue = null; } (DEFAULT e1=expression { defaultValue = $e1.exp; })?
	  { $function.addColumn($c1.text2, $d1.dotnetType, defaultValue, $d1.width); }
	  ( COMMA c2=label d2=createTableDatatype { defaultValue = null; } (DEFAULT e2=expression { defaultValue = $e2.exp; })?
	    { $function.addColumn($c2.text2, $d2.dotnetType, defaultValue, $d2.width); }
	  )*
	  RPAREN
	  (CACHEABLE { $function.setCacheWhileRunning(); })?
	  AS? BEGIN { bodyStart = _input.Lt(1); } parseProgram2[body]* { bodyText = textFrom(bodyStart); } END
	  {
		$function.setOuputTableName($AT_LABEL.text);
		$function.setFunctionType(StoredFunctionType.MULTILINE_TABLE);
		$function.setProgram(body);
		$function.setBodyText(bodyText);
	  }
	| RETURNS impDatatype
	  (CACHEABLE { $function.setCacheWhileRunning(); })?
	  AS? BEGIN { bodyStart = _input.Lt(1); } parseProgram2[body]* { bodyText = textFrom(bodyStart); } END
	  {
		$function.setScalarReturnType($impDatatype.type);
		$function.setFunctionType(StoredFunctionType.SCALAR);
		$function.setProgram(body);
		$function.setBodyText(bodyText);
	  }
	;

createView[InMemoryProgram program]
	: CREATE VIEW label AS select[vars, ctx]
	  {
		StoredView view = new StoredView();
		view.setViewName($label.text2);
		view.setQueryList($select.queryList);
		view.setViewText(textFrom($start));
		$program.addCreateView(view);
	  }
	;

// a partitioned view: UNION ALL of single-table queries (checked when the view is used)
createView2[InMemoryProgram program]
	: CREATE PARTITIONED VIEW label AS select[vars, ctx]
	  {
		StoredView view = new StoredView();
		view.setViewName($label.text2);
		view.setQueryList($select.queryList);
		view.setPartitioned();
		view.setViewText(textFrom($start));
		$program.addCreateView(view);
	  }
	;

columnizeStatement[InMemoryProgram program]
	: COLUMNIZE tableLabel[ctx] { $program.addColumnizeStatement(new ColumnizeStatement($tableLabel.text2)); }
	;

createClusteredIndexStatement[InMemoryProgram program]
	: CREATE CLUSTERED INDEX label? ON tableLabel[ctx] LPAREN column=label RPAREN
	  { $program.addCreateClusteredIndexStatement(new CreateClusteredIndexStatement($tableLabel.text2, $column.text2)); }
	;

createTableStatement[InMemoryProgram program]
@init {
	CreateTableStatement statement = null;
	Expression defaultValue = null;
}
	: CREATE TABLE tableLabel[ctx] { statement = new CreateTableStatement($tableLabel.text2); }
	  LPAREN
	  c1=label d1=createTableDatatype { defaultValue = null; } (DEFAULT e1=expression { defaultValue = $e1.exp; })?
	  { statement.addColumn($c1.text2, $d1.dotnetType, defaultValue, $d1.width); }
	  ( COMMA c2=label d2=createTableDatatype { defaultValue = null; } (DEFAULT e2=expression { defaultValue = $e2.exp; })?
	    { statement.addColumn($c2.text2, $d2.dotnetType, defaultValue, $d2.width); }
	  )*
	  RPAREN
	  { $program.addCreateTableStatement(statement); }
	;

// a column type as the .NET type name InMemoryTable.addColumnDotNet takes (+ width of a vector)
createTableDatatype returns [string dotnetType, int width]
@init { $width = -1; }
	: (INT | INTEGER_KEYWORD) { $dotnetType = "System.Int32"; }
	| (BIGINT | LONG_KEYWORD) { $dotnetType = "System.Int64"; }
	| SMALLINT { $dotnetType = "System.Int16"; }
	| TINYINT { $dotnetType = "System.Byte"; }
	| BIT { $dotnetType = "System.Boolean"; }
	| (FLOAT | DOUBLE) textlen? { $dotnetType = "System.Double"; }
	| REAL_KEYWORD { $dotnetType = "System.Single"; }
	| DECIMAL decimallen? { $dotnetType = "System.Decimal"; }
	| (DATETIME | DATE) { $dotnetType = "System.DateTime"; }
	| (VARCHAR | NVARCHAR | CHAR | NCHAR) textlen? { $dotnetType = "System.String"; }
	| (TEXT | NTEXT) { $dotnetType = "System.String"; }
	| UNIQUEIDENTIFIER { $dotnetType = "System.Guid"; }
	| VECTOR (textlen { $width = $textlen.len; })? { $dotnetType = "System.Float[]"; }
	;

// INSERT INTO t [( c1, c2 )] VALUES ( e1, e2 ) | INSERT INTO t [( c1, c2 )] query
insertStatement[InMemoryProgram program]
@init {
	InsertStatement statement = null;
}
	: INSERT INTO tableLabel[ctx] { statement = new InsertStatement($tableLabel.text2); }
	  ( LPAREN c1=label { statement.addColumn($c1.text2); } (COMMA c2=label { statement.addColumn($c2.text2); })* RPAREN )?
	  ( VALUES LPAREN expression_list RPAREN { foreach (Expression value in $expression_list.list) statement.addValue(value); }
	  | select[vars, ctx] { statement.setQueryList($select.queryList); }
	  )
	  { $program.addInsertStatement(statement); }
	;

// the parameter declaration string of sp_executesql: @a int, @b varchar(20) = 'x'
parseSPVars returns [List<StoredProcedureParam> spParams]
@init { $spParams = new List<StoredProcedureParam>(); }
	: p1=createProcedure2 { $spParams.Add(new StoredProcedureParam($p1.name, $p1.type, $p1.defaultValue)); }
	  (COMMA p2=createProcedure2 { $spParams.Add(new StoredProcedureParam($p2.name, $p2.type, $p2.defaultValue)); })*
	  EOF
	;

ifStatement[InMemoryProgram program]
@init {
	IfStatement statement = new IfStatement();
}
	: IF searchCondition t=parseProgram3 (ELSE f=parseProgram3 { statement.falseProgram = $f.program; })?
	  {
		statement.where = $searchCondition.where;
		statement.trueProgram = $t.program;
		$program.addIfStatement(statement);
	  }
	;

tryCatchStatement[InMemoryProgram program]
@init {
	TryCatchStatement statement = new TryCatchStatement();
	InMemoryProgram tryProgram = subProgram();
	InMemoryProgram catchProgram = subProgram();
}
	: BEGIN TRY parseProgram2[tryProgram]* END TRY
	  BEGIN CATCH parseProgram2[catchProgram]* END CATCH
	  {
		statement.setTryProgram(tryProgram);
		statement.setCatchProgram(catchProgram);
		$program.addTryCatchStatement(statement);
	  }
	;

whileStatement[InMemoryProgram program]
	: WHILE searchCondition parseProgram3w
	  {
		WhileStatement statement = new WhileStatement();
		statement.setWhere($searchCondition.where);
		statement.setProgram($parseProgram3w.program);
		$program.addWhileStatement(statement);
	  }
	;

// EXEC proc [e1, e2, @p3 = e3, ...]: positional parameters first, then named ones
execStatement[InMemoryProgram program]
@init {
	ExecStatement statement = new ExecStatement();
	statement.type = ExecStatementType.SP_VARS;
}
	: (EXEC | EXECUTE) label { statement.setProcedureName($label.text2); }
	  ( ( n1=AT_LABEL EQ e1=expression { statement.addExpression($n1.text, $e1.exp); }
	    | e2=expression { statement.addExpression($e2.exp); }
	    )
	    ( COMMA
	      ( n2=AT_LABEL EQ e3=expression { statement.addExpression($n2.text, $e3.exp); }
	      | e4=expression { statement.addExpression($e4.exp); }
	      )
	    )*
	  )?
	  { $program.addExecStatement(statement); }
	;

execDynamicStatement[InMemoryProgram program]
	: (EXEC | EXECUTE) LPAREN expression RPAREN { $program.addExecDynamicStatement(new ExecDynamicStatement($expression.exp)); }
	;

/* ======================================================================================
 * Query
 * ====================================================================================== */

// SELECT [PRESERVETEMP] [IGNOREDELETED] [NOCACHE|CACHE] [DISTINCT] [TOP n] columns [INTO t] [FROM tables]
//        [WHERE c] [GROUP BY ...] [HAVING c] [ORDER BY ...] [LIMIT [start,] end]
mainquery returns [InMemoryQuery query]
@init { $query = new InMemoryQuery(); }
	: SELECT1
	  ( PRESERVETEMP { $query.setPreserveTemp(); }
	  | IGNOREDELETED { $query.setIgnoreDeleted(); }
	  | NOCACHE { $query.setNoCacheExplicitly(); }
	  | CACHE { $query.setCacheExplicitly(); }
	  )*
	  ( DISTINCT { $query.setDistinct(); } | ALL )?
	  topclause[$query]?
	  fieldclause[$query]
	  (INTO tableLabel[ctx] { $query.setInto($tableLabel.text2); })?
	  (FROM (tableclause[$query] | tableclause_curly[$query]))?
	  (whereclause { $query.setWhere($whereclause.where); })?
	  groupclause[$query]?
	  (havingclause { $query.setHaving($havingclause.where); })?
	  orderclause[$query]?
	  limitclause[$query]?
	  { plainWindowColumns($query); }
	;

whereclause returns [WhereExpression where]
	: WHERE searchCondition { $where = $searchCondition.where; }
	;

havingclause returns [WhereExpression where]
	: HAVING searchCondition { $where = $searchCondition.where; }
	;

// GROUP BY e1, e2 [WITH ROLLUP] | GROUP BY GROUPING SETS ( (a, b) (, c) ... )
groupclause[InMemoryQuery query]
	: GROUP BY GROUPING SETS LPAREN groupingsetLists[$query] RPAREN
	| GROUP BY groupbyfield[$query] (COMMA groupbyfield[$query])* (WITH ROLLUP { $query.setWithRollup(); })?
	;

groupbyfield[InMemoryQuery query]
	: expression { $query.addGroupField($expression.exp); }
	;

// the printer puts the comma between two sets inside the second parenthesis: ( a ) ( ,b )
groupingsetLists[InMemoryQuery query]
	: g1=groupingsetList { $query.addGroupingSet($g1.list); } (COMMA? g2=groupingsetList { $query.addGroupingSet($g2.list); })*
	;

groupingsetList returns [List<Expression> list]
@init { $list = new List<Expression>(); }
	: LPAREN COMMA? (expression_list { $list = $expression_list.list; })? RPAREN
	| expression { $list.Add($expression.exp); }
	;

// LIMIT end | LIMIT start, end: start rows are skipped (as the cursor fetch's start row), end is the last row
limitclause[InMemoryQuery query]
	: LIMIT a=INTEGER (COMMA b=INTEGER)?
	  {
		if ($b != null) {
			$query.setStartLimit(int.Parse($a.text, CultureInfo.InvariantCulture) + 1);
			$query.setEndLimit(int.Parse($b.text, CultureInfo.InvariantCulture));
		} else {
			$query.setEndLimit(int.Parse($a.text, CultureInfo.InvariantCulture));
		}
	  }
	;

topclause[InMemoryQuery query]
	: TOP INTEGER { $query.setEndLimit(int.Parse($INTEGER.text, CultureInfo.InvariantCulture)); }
	| TOP LPAREN INTEGER RPAREN { $query.setEndLimit(int.Parse($INTEGER.text, CultureInfo.InvariantCulture)); }
	;

orderclause[InMemoryQuery query]
	: ORDER BY orderbyfield[$query] (COMMA orderbyfield[$query])*
	;

// e [COLLATE 'name'] [ASC|DESC]; ORDER BY n (a whole number) orders by the n-th select column
orderbyfield[InMemoryQuery query]
@init {
	OrderDir dir = OrderDir.ASC;
	string collation = null;
}
	: field2 (COLLATE asciiStringLiteral2 { collation = $asciiStringLiteral2.text2; })?
	  (ASC | DESC { dir = OrderDir.DESC; })?
	  {
		SelectColumn column = $field2.col;
		Expression exp = column.getExpression();
		if (exp != null && exp.getExpOp() == ExpOp.INTCONST) {
			List<SelectColumn> columns = $query.getColumns();
			int position = exp.getIntConst();
			if (position >= 1 && position <= columns.Count && !columns[position - 1].isSelectAll())
				column = SelectColumn.Clone(columns[position - 1]);
		}
		$query.addOrderField(column, dir, collation);
	  }
	;

fieldclause[InMemoryQuery query]
	: fieldSelect[$query] (COMMA fieldSelect[$query])*
	;

// * | alias.* | [@v =] e [[AS] name]
fieldSelect[InMemoryQuery query]
@init {
	SelectColumn column = null;
}
	: STAR
	  {
		column = new SelectColumn();
		column.setSimpleExpression(selectAllExp(null));
		$query.addColumn(column);
	  }
	| labelTr '.' STAR
	  {
		column = new SelectColumn();
		column.setSimpleExpression(selectAllExp($labelTr.text2));
		$query.addColumn(column);
	  }
	| (AT_LABEL EQ)? field (AS? label)?
	  {
		column = $field.col;
		if ($AT_LABEL != null)
			column.setDestVariable($AT_LABEL.text);
		if ($label.ctx != null)
			column.setOutputName($label.text2);
		$query.addColumn(column);
	  }
	;

fieldclauseUpdate[InMemoryQuery query]
	: fieldUpdate[$query] (COMMA fieldUpdate[$query])*
	;

// column = e: the column's output name is the column of the updated table it sets
fieldUpdate[InMemoryQuery query]
	: dbfield2 EQ expression
	  {
		SelectColumn column = new SelectColumn();
		column.setSimpleExpression($expression.exp);
		column.setOutputName($dbfield2.column);
		$query.addColumn(column);
	  }
	;

// a select column (an aggregate expression at the top becomes the column's aggregate)
field returns [SelectColumn col]
	: expression
	  {
		$col = new SelectColumn();
		$col.setSimpleExpression($expression.exp);
	  }
	;

// a column of ORDER BY / OVER ( ORDER BY ): no alias
field2 returns [SelectColumn col]
	: expression
	  {
		$col = new SelectColumn();
		$col.setSimpleExpression($expression.exp);
	  }
	;

// aggregates; they come back as an AGG_EXP expression (exp) and as the AggExpression itself (agg)
//   SUM ( x [GROUP BY ...] [HAVING c] ) [OVER (...)], COUNT|SUM ( DISTINCT a [, b] ... [WHERE c] ), COUNT ( * ),
//   PERCENTILE_DISC|PERCENTILE_CONT ( p ) WITHIN GROUP ( ORDER BY x ), MEDIAN ( x ),
//   GROUP_CONCAT ( [DISTINCT] x [SEPARATOR s] ), SUM|MIN|MAX ( <aggregate> ) OVER (...), RANK () OVER (...)
aggExpression returns [Expression exp, AggExpression agg]
@init {
	OverClause over = null;
	WhereExpression innerWhere = null;
	List<Expression> innerGroupBy = null;
	WhereExpression innerHaving = null;
	bool distinct = false;
	List<Expression> items = null;
	Expression inner = null;
}
	: aggOpList LPAREN a1=aggExpression RPAREN overClause
	  {
		$agg = $a1.agg;
		over = $overClause.oc;
		over.setOverOp($aggOpList.op);
		$agg.setOverClause(over);
		$exp = aggExp($agg);
	  }
	| rk=(RANK | DENSE_RANK) LPAREN RPAREN overClause
	  {
		over = $overClause.oc;
		over.setOverOp($rk.type == RANK ? OverOp.RANK : OverOp.DENSE_RANK);
		Expression one = new Expression();
		one.setIntConst(1);
		$agg = new AggExpression(AggOp.NONE, one, over);
		$exp = aggExp($agg);
	  }
	| COUNT LPAREN STAR RPAREN (overClause { over = $overClause.oc; })?
	  {
		Expression one = new Expression();
		one.setIntConst(1);
		$agg = new AggExpression(AggOp.COUNT, one, over);
		$exp = aggExp($agg);
		if (over != null)
			windowValues[over] = intExp("1");
	  }
	| pc=(PERCENTILE_DISC | PERCENTILE_CONT) LPAREN p=expression RPAREN WITHIN GROUP LPAREN ORDER BY e=expression (ASC | DESC)? RPAREN
	  (overClause { over = $overClause.oc; })?
	  {
		$agg = new AggExpression($pc.type == PERCENTILE_DISC ? AggOp.PERCENTILE_DISC : AggOp.PERCENTILE_CONT, $e.exp, $p.exp, over);
		$exp = aggExp($agg);
	  }
	| MEDIAN LPAREN m=expression RPAREN (overClause { over = $overClause.oc; })?
	  {
		Expression half = new Expression();
		half.setRealConst(0.5);
		$agg = new AggExpression(AggOp.PERCENTILE_CONT, $m.exp, half, over);
		$exp = aggExp($agg);
	  }
	| GROUP_CONCAT LPAREN (DISTINCT { distinct = true; })? g=expression (SEPARATOR s=expression)? RPAREN
	  {
		if (distinct)
			$g.exp.setDistinct(true);
		$agg = new AggExpression(AggOp.GROUP_CONCAT, $g.exp, $s.ctx != null ? $s.exp : null, null);
		$exp = aggExp($agg);
	  }
	| aggOp LPAREN
	  ( DISTINCT { distinct = true; } x1=expression { inner = $x1.exp; }
	    (COMMA x2=expression { if (items == null) { items = new List<Expression>(); items.Add(inner); } items.Add($x2.exp); })*
	    (WHERE w=searchCondition { innerWhere = $w.where; })?    // the engine filters only COUNT/SUM ( DISTINCT x WHERE c )
	  | ALL? x3=expression { inner = $x3.exp; }
	  )
	  (GROUP BY expression_list { innerGroupBy = $expression_list.list; })?
	  (HAVING h=searchCondition { innerHaving = $h.where; })?
	  RPAREN
	  (overClause { over = $overClause.oc; })?
	  {
		if (items != null)
			inner = listExp(items);
		if (distinct)
			inner.setDistinct(true);
		setAggInner(inner, innerWhere, innerGroupBy, innerHaving);
		if (over != null) {
			if ($aggOp.op == AggOp.MIN)
				over.setOverOp(OverOp.MIN);
			else if ($aggOp.op == AggOp.MAX)
				over.setOverOp(OverOp.MAX);
			else
				over.setOverOp(OverOp.SUM);
			if (($aggOp.op == AggOp.SUM || $aggOp.op == AggOp.MIN || $aggOp.op == AggOp.MAX) && !distinct
				&& innerGroupBy == null && innerHaving == null && !inner.ContainsComplexAgg())
				windowValues[over] = inner;
		}
		$agg = new AggExpression($aggOp.op, inner, over);
		$exp = aggExp($agg);
	  }
	;

/* ======================================================================================
 * Expressions
 * ====================================================================================== */

expression returns [Expression exp]
	: expression_l0 { $exp = $expression_l0.exp; }
	;

caseStatement returns [Expression exp]
	: caseStatement1 { $exp = $caseStatement1.exp; }
	| caseStatement2 { $exp = $caseStatement2.exp; }
	;

// CASE WHEN c1 THEN e1 [WHEN c2 THEN e2]... [ELSE e] END
caseStatement1 returns [Expression exp]
@init {
	List<WhereExpression> conditions = new List<WhereExpression>();
	List<Expression> results = new List<Expression>();
	Expression elseExp = null;
}
	: CASE
	  (WHEN c=searchCondition THEN r=expression { conditions.Add($c.where); results.Add($r.exp); })+
	  (ELSE e=expression { elseExp = $e.exp; })?
	  END
	  {
		$exp = elseExp != null ? elseExp : nullExp();
		for (int i = conditions.Count - 1; i >= 0; i--)
			$exp = caseExp(conditions[i], results[i], $exp);
	  }
	;

// CASE x WHEN v1 THEN e1 [WHEN v2 THEN e2]... [ELSE e] END
caseStatement2 returns [Expression exp]
@init {
	List<Expression> values = new List<Expression>();
	List<Expression> results = new List<Expression>();
	Expression elseExp = null;
}
	: CASE x=expression
	  (WHEN v=expression THEN r=expression { values.Add($v.exp); results.Add($r.exp); })+
	  (ELSE e=expression { elseExp = $e.exp; })?
	  END
	  {
		$exp = elseExp != null ? elseExp : nullExp();
		for (int i = values.Count - 1; i >= 0; i--) {
			Expression subject = i == 0 ? $x.exp : Expression.Clone($x.exp);
			$exp = caseExp(predicateWhere(comp(ExpComp.EQ, subject, values[i])), results[i], $exp);
		}
	  }
	;

// COALESCE ( a, b, c ): the first value that is not NULL
coalesceStatement returns [Expression exp]
	: COALESCE LPAREN expression_list RPAREN
	  {
		List<Expression> list = $expression_list.list;
		$exp = list[list.Count - 1];
		for (int i = list.Count - 2; i >= 0; i--)
			$exp = ifNullExp(list[i], $exp);
	  }
	;

// IIF ( c, a, b ) / IF ( c, a, b )
iifStatement returns [Expression exp]
	: (IIF | IF) LPAREN searchCondition COMMA a=expression COMMA b=expression RPAREN
	  { $exp = caseExp($searchCondition.where, $a.exp, $b.exp); }
	;

// ISNULL ( a, b ): b when a is NULL
isnullStatement returns [Expression exp]
	: ISNULL LPAREN a=expression COMMA b=expression RPAREN
	  { $exp = ifNullExp($a.exp, $b.exp); }
	;

// a || b
expression_l0 returns [Expression exp]
	: a=expression_l1 { $exp = $a.exp; }
	  (CONCAT_OP b=expression_l1 { $exp = func2(FuncOp_2P.CONCAT, $exp, $b.exp); })*
	;

// a + b, a - b
expression_l1 returns [Expression exp]
	: a=expression_l2 { $exp = $a.exp; }
	  ( PLUS b=expression_l2 { $exp = arithmetic(ExpOp.PLUS, $exp, $b.exp); }
	  | MINUS c=expression_l2 { $exp = arithmetic(ExpOp.MINUS, $exp, $c.exp); }
	  )*
	;

// a * b, a / b, a % b, a MOD b
expression_l2 returns [Expression exp]
	: a=expression_l3 { $exp = $a.exp; }
	  ( STAR b=expression_l3 { $exp = arithmetic(ExpOp.MULT, $exp, $b.exp); }
	  | DIVIDE c=expression_l3 { $exp = arithmetic(ExpOp.DIV, $exp, $c.exp); }
	  | (MOD | MOD2) d=expression_l3 { $exp = arithmetic(ExpOp.MOD, $exp, $d.exp); }
	  )*
	;

// unary sign (a signed number is a constant, see constant)
expression_l3 returns [Expression exp]
	: expression_l4 { $exp = $expression_l4.exp; }
	| MINUS a=expression_l3 { $exp = func1(FuncOp_1P.UNARY_MINUS, $a.exp); }
	| PLUS b=expression_l3 { $exp = $b.exp; }
	;

expression_l4 returns [Expression exp]
	: caseStatement { $exp = $caseStatement.exp; }
	| coalesceStatement { $exp = $coalesceStatement.exp; }
	| iifStatement { $exp = $iifStatement.exp; }
	| isnullStatement { $exp = $isnullStatement.exp; }
	| expression_l5 { $exp = $expression_l5.exp; }
	;

expression_l5 returns [Expression exp]
	: subexpression { $exp = $subexpression.exp; }
	;

subexpression returns [Expression exp]
	: constant { $exp = $constant.exp; }
	| LPAREN mainquery RPAREN { $exp = new Expression(); $exp.setSubquery($mainquery.query); }
	| LPAREN expression RPAREN { $exp = $expression.exp; }
	| LPAREN a1=expression AND a2=expression RPAREN { $exp = func2(FuncOp_2P.AND, $a1.exp, $a2.exp); }
	| LPAREN o1=expression OR o2=expression RPAREN { $exp = func2(FuncOp_2P.OR, $o1.exp, $o2.exp); }
	| aggExpression { $exp = $aggExpression.exp; }
	| functionOp_1p { $exp = $functionOp_1p.exp; }
	| functionOp_2p { $exp = $functionOp_2p.exp; }
	| functionOp_3p { $exp = $functionOp_3p.exp; }
	| functionOp_np { $exp = $functionOp_np.exp; }
	| convert_1p { $exp = $convert_1p.exp; }
	| convert_2p { $exp = $convert_2p.exp; }
	| safeconvert_1p { $exp = $safeconvert_1p.exp; }
	| OBJECT_ID LPAREN a=asciiStringLiteral2 COMMA b=asciiStringLiteral2 RPAREN
	  { $exp = InMemoryProgramContext.constructObjectIdExp(ctx, $a.text2, $b.text2); }
	| LCURLY FN expression RCURLY { $exp = $expression.exp; }
	| GETDATE LPAREN RPAREN { $exp = new Expression(); $exp.setDateConst(DateTime.Now); }
	| GETUTCDATE LPAREN RPAREN { $exp = new Expression(); $exp.setDateConst(DateTime.UtcNow); }
	| AT_LABEL { $exp = variableExp($AT_LABEL.text); }
	| label LPAREN expression_list? RPAREN
	  { $exp = scalarFunctionExp($label.text2, $expression_list.ctx != null ? $expression_list.list : new List<Expression>()); }
	| dbfield { $exp = $dbfield.exp; }
	;

aggOp returns [AggOp op]
	: SUM { $op = AggOp.SUM; }
	| MIN { $op = AggOp.MIN; }
	| MAX { $op = AggOp.MAX; }
	| AVG { $op = AggOp.AVG; }
	| COUNT { $op = AggOp.COUNT; }
	| MODE { $op = AggOp.MODE; }
	| (VAR | VARIANCE) { $op = AggOp.VAR; }
	| (VARP | VARIANCE_P) { $op = AggOp.VARP; }
	| (STDEV | STDDEV) { $op = AggOp.STDEV; }
	| (STDEVP | STDDEV_P) { $op = AggOp.STDEVP; }
	;

// the window operators written around an aggregate: SUM|MIN|MAX ( <aggregate> ) OVER (...)
aggOpList returns [OverOp op]
	: SUM { $op = OverOp.SUM; }
	| MIN { $op = OverOp.MIN; }
	| MAX { $op = OverOp.MAX; }
	;

// one-parameter functions
func1p returns [FuncOp_1P op]
	: CSTR { $op = FuncOp_1P.CSTR; }
	| TRIM { $op = FuncOp_1P.TRIM; }
	| LTRIM { $op = FuncOp_1P.LTRIM; }
	| RTRIM { $op = FuncOp_1P.RTRIM; }
	| REVERSE { $op = FuncOp_1P.REVERSE; }
	| CDATE { $op = FuncOp_1P.CDATE; }
	| LEN { $op = FuncOp_1P.LEN; }
	| EXP { $op = FuncOp_1P.EXP; }
	| UCASE { $op = FuncOp_1P.UCASE; }
	| LCASE { $op = FuncOp_1P.LCASE; }
	| GROUPING { $op = FuncOp_1P.GROUPING; }
	| DAY { $op = FuncOp_1P.DAY; }
	| DAYOFWEEK { $op = FuncOp_1P.DAYOFWEEK; }
	| WEEKDAY { $op = FuncOp_1P.DAYOFWEEK; }
	| DAYOFYEAR { $op = FuncOp_1P.DAYOFYEAR; }
	| WEEK { $op = FuncOp_1P.WEEK; }
	| QUARTER { $op = FuncOp_1P.QUARTER; }
	| ABS { $op = FuncOp_1P.ABS; }
	| FLOOR { $op = FuncOp_1P.FLOOR; }
	| CEILING { $op = FuncOp_1P.CEILING; }
	| TRUNC { $op = FuncOp_1P.TRUNC; }
	| ASCII { $op = FuncOp_1P.ASCII; }
	| MONTH { $op = FuncOp_1P.MONTH; }
	| MONTHNAME { $op = FuncOp_1P.MONTHNAME; }
	| YEAR { $op = FuncOp_1P.YEAR; }
	| SIGN { $op = FuncOp_1P.SIGN; }
	| SQRT { $op = FuncOp_1P.SQRT; }
	| ROWCOUNTER { $op = FuncOp_1P.ROWCOUNTER; }
	| UNDERSCORE_INDEX { $op = FuncOp_1P._INDEX; }
	| ISNULLOREMPTY { $op = FuncOp_1P.ISNULLOREMPTY; }
	| ISNUMERIC { $op = FuncOp_1P.ISNUMERIC; }
	| CHAR { $op = FuncOp_1P.CHAR; }
	| MINUTE { $op = FuncOp_1P.MINUTE; }
	| HOUR { $op = FuncOp_1P.HOUR; }
	| SECOND { $op = FuncOp_1P.SECOND; }
	| SIN { $op = FuncOp_1P.MATH_SIN; }
	| COS { $op = FuncOp_1P.MATH_COS; }
	| TAN { $op = FuncOp_1P.MATH_TAN; }
	| ASIN { $op = FuncOp_1P.MATH_ARCSIN; }
	| ACOS { $op = FuncOp_1P.MATH_ARCCOS; }
	| ATAN { $op = FuncOp_1P.MATH_ARCTAN; }
	| CAST_NUM_AS_BYTE { $op = FuncOp_1P.CAST_NUM_AS_BYTE; }
	| CAST_NUM_AS_SHORT { $op = FuncOp_1P.CAST_NUM_AS_SHORT; }
	| CAST_NUM_AS_INT { $op = FuncOp_1P.CAST_NUM_AS_INT; }
	| CAST_NUM_AS_LONG { $op = FuncOp_1P.CAST_NUM_AS_LONG; }
	| CAST_NUM_AS_SINGLE { $op = FuncOp_1P.CAST_NUM_AS_SINGLE; }
	| CAST_NUM_AS_DOUBLE { $op = FuncOp_1P.CAST_NUM_AS_DOUBLE; }
	| CAST_NUM_AS_DECIMAL { $op = FuncOp_1P.CAST_NUM_AS_DECIMAL; }
	| CAST_AS_BYTE { $op = FuncOp_1P.CAST_AS_BYTE; }
	| CAST_AS_SHORT { $op = FuncOp_1P.CAST_AS_SHORT; }
	| CAST_AS_INT { $op = FuncOp_1P.CAST_AS_INT; }
	| CAST_AS_LONG { $op = FuncOp_1P.CAST_AS_LONG; }
	| CAST_AS_BOOL { $op = FuncOp_1P.CAST_AS_BOOL; }
	| CAST_AS_SINGLE { $op = FuncOp_1P.CAST_AS_SINGLE; }
	| CAST_AS_DOUBLE { $op = FuncOp_1P.CAST_AS_DOUBLE; }
	| CAST_AS_DECIMAL { $op = FuncOp_1P.CAST_AS_DECIMAL; }
	| CAST_AS_VECTOR { $op = FuncOp_1P.CAST_AS_VECTOR; }
	| CAST_AS_UNIQUEIDENTIFIER { $op = FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER; }
	| CAST_STR_AS_INT { $op = FuncOp_1P.CAST_STR_AS_INT; }
	| CAST_STR_AS_LONG { $op = FuncOp_1P.CAST_STR_AS_LONG; }
	| CAST_STR_AS_DOUBLE { $op = FuncOp_1P.CAST_STR_AS_DOUBLE; }
	| CAST_STR_AS_DECIMAL { $op = FuncOp_1P.CAST_STR_AS_DECIMAL; }
	;

// a date part as the date functions take it (dd d ww w mm m q yy yyyy y hh h n s iso_week)
timeRangeCombined returns [string range]
	: timeRange { $range = $timeRange.range; }
	| SQL_TSI_SECOND { $range = "s"; }
	| SQL_TSI_MINUTE { $range = "n"; }
	| SQL_TSI_HOUR { $range = "hh"; }
	| SQL_TSI_DAY { $range = "dd"; }
	| SQL_TSI_WEEK { $range = "ww"; }
	| SQL_TSI_MONTH { $range = "mm"; }
	| SQL_TSI_QUARTER { $range = "q"; }
	| SQL_TSI_YEAR { $range = "yyyy"; }
	| asciiStringLiteral2 { $range = $asciiStringLiteral2.text2.ToLowerInvariant(); }
	;

// CONVERT ( type, e [, style] ) and the ODBC form CONVERT ( e, SQL_type )
convert_2p returns [Expression exp]
@init { string dotnetType = null; }
	: CONVERT LPAREN createTableDatatype COMMA a=expression (COMMA INTEGER)? RPAREN
	  { $exp = castExp($createTableDatatype.dotnetType, $a.exp); }
	| CONVERT LPAREN b=expression COMMA
	  ( SQL_BIGINT { dotnetType = "System.Int64"; }
	  | SQL_BIT { dotnetType = "System.Boolean"; }
	  | (SQL_CHAR | SQL_VARCHAR | SQL_LONGVARCHAR) { dotnetType = "System.String"; }
	  | (SQL_DATE | SQL_TIMESTAMP) { dotnetType = "System.DateTime"; }
	  | SQL_DECIMAL { dotnetType = "System.Decimal"; }
	  | (SQL_DOUBLE | SQL_FLOAT) { dotnetType = "System.Double"; }
	  | SQL_INTEGER { dotnetType = "System.Int32"; }
	  | SQL_REAL { dotnetType = "System.Single"; }
	  | SQL_SMALLINT { dotnetType = "System.Int16"; }
	  | SQL_TINYINT { dotnetType = "System.Byte"; }
	  )
	  RPAREN
	  { $exp = castExp(dotnetType, $b.exp); }
	;

// CAST ( e AS type )
convert_1p returns [Expression exp]
	: CAST LPAREN expression AS createTableDatatype RPAREN
	  { $exp = castExp($createTableDatatype.dotnetType, $expression.exp); }
	;

// SAFECAST ( e AS type )
safeconvert_1p returns [Expression exp]
	: SAFECAST LPAREN expression AS createTableDatatype RPAREN
	  { $exp = func1(safeCastOp($createTableDatatype.dotnetType), $expression.exp); }
	;

// ( n ) or ( MAX ) after a string or vector type
textlen returns [int len]
	: LPAREN INTEGER RPAREN { $len = int.Parse($INTEGER.text, CultureInfo.InvariantCulture); }
	| LPAREN MAX RPAREN { $len = -1; }
	;

// ( precision [, scale] ) after DECIMAL
decimallen returns [int precision, int scale]
	: LPAREN p=INTEGER (COMMA s=INTEGER { $scale = int.Parse($s.text, CultureInfo.InvariantCulture); })? RPAREN
	  { $precision = int.Parse($p.text, CultureInfo.InvariantCulture); }
	;

functionOp_1p returns [Expression exp]
	: func1p LPAREN expression RPAREN { $exp = func1($func1p.op, $expression.exp); }
	;

functionOp_2p returns [Expression exp]
@init { FuncOp_2P op = FuncOp_2P.LEFT; }
	: ( LEFT { op = FuncOp_2P.LEFT; }
	    | RIGHT { op = FuncOp_2P.RIGHT; }
	    | DATEDIFFMILLISECOND { op = FuncOp_2P.DATEDIFFMILLISECOND; }
	    | DATEDIFFTICK { op = FuncOp_2P.DATEDIFFTICK; }
	    | REPLICATE { op = FuncOp_2P.REPLICATE; }
	    | FORMAT { op = FuncOp_2P.FORMAT; }
	    | POW { op = FuncOp_2P.POW; }
	    | POWER { op = FuncOp_2P.POW; }
	    | ROUND { op = FuncOp_2P.ROUND; }
	    | STARTSWITH { op = FuncOp_2P.STARTSWITH; }
	    | ENDSWITH { op = FuncOp_2P.ENDSWITH; }
	    | ATAN2 { op = FuncOp_2P.ATAN2; }
	    | AND { op = FuncOp_2P.AND; }
	    | OR { op = FuncOp_2P.OR; }
	    | DATE_PARSE { op = FuncOp_2P.DATE_PARSE; }
	    | TRUNCATE { op = FuncOp_2P.TRUNCATE; }
	    | CONTAINS { op = FuncOp_2P.CONTAINS; }
	    | LASTCHILD { op = FuncOp_2P.LASTCHILD; }
	    | LASTPRICE { op = FuncOp_2P.LASTPRICE; }
	    | LASTPRICEWITHZEROES { op = FuncOp_2P.LASTPRICEWITHZEROES; }
	    | AVGDIV { op = FuncOp_2P.AVGDIV; }
	    | MIN { op = FuncOp_2P.MIN; }
	    | MAX { op = FuncOp_2P.MAX; }
	    | SUBSTRING { op = FuncOp_2P.SUBSTRING; }
	    | REMOVE { op = FuncOp_2P.REMOVE; }
	    | CHARINDEX { op = FuncOp_2P.CHARINDEX; }
	    | CHARINDEXSTD { op = FuncOp_2P.CHARINDEXSTD; } )
	  LPAREN a=expression COMMA b=expression RPAREN
	  { $exp = func2(op, $a.exp, $b.exp); }
	| LOG LPAREN c=expression RPAREN { $exp = func1(FuncOp_1P.MATH_LOG, $c.exp); }
	| LOG LPAREN d=expression COMMA e=expression RPAREN { $exp = func2(FuncOp_2P.LOG, $d.exp, $e.exp); }
	| DATEPART LPAREN timeRangeCombined COMMA f=expression RPAREN
	  { $exp = func2(FuncOp_2P.DATEPART, stringExp($timeRangeCombined.range), $f.exp); }
	| EXTRACT LPAREN timeRange FROM g=expression RPAREN
	  { $exp = func2(FuncOp_2P.DATEPART, stringExp($timeRange.range), $g.exp); }
	;

functionOp_3p returns [Expression exp]
@init { FuncOp_3P op = FuncOp_3P.DATESERIAL; }
	: ( DATESERIAL { op = FuncOp_3P.DATESERIAL; }
	    | CONTAINS_SEQ { op = FuncOp_3P.CONTAINS_SEQ; }
	    | BALORIG { op = FuncOp_3P.BALORIG; }
	    | BALANCE { op = FuncOp_3P.BALANCE; }
	    | OPENBAL { op = FuncOp_3P.OPENBAL; }
	    | TIMESHIFT { op = FuncOp_3P.TIMESHIFT; }
	    | BALANCEWITHZEROES { op = FuncOp_3P.BALANCEWITHZEROES; }
	    | OPENBALWITHZEROES { op = FuncOp_3P.OPENBALWITHZEROES; }
	    | VECTOR_DISTANCE { op = FuncOp_3P.VECTOR_DISTANCE; }
	    | STRINGSPLIT { op = FuncOp_3P.STRINGSPLIT; }
	    | INSERT { op = FuncOp_3P.INSERT; }
	    | REPLACE { op = FuncOp_3P.REPLACE; }
	    | COLUMNEXISTS { op = FuncOp_3P.COLUMNEXISTS; }
	    | SUBSTRING { op = FuncOp_3P.SUBSTRING; }
	    | REMOVE { op = FuncOp_3P.REMOVE; }
	    | CHARINDEX { op = FuncOp_3P.CHARINDEX; }
	    | CHARINDEXSTD { op = FuncOp_3P.CHARINDEXSTD; } )
	  LPAREN a=expression COMMA b=expression COMMA c=expression RPAREN
	  { $exp = func3(op, $a.exp, $b.exp, $c.exp); }
	| (DATEADD | TIMESTAMPADD) LPAREN t1=timeRangeCombined COMMA d=expression COMMA e=expression RPAREN
	  { $exp = func3(FuncOp_3P.DATEADD, stringExp($t1.range), $d.exp, $e.exp); }
	| DATEDIFF LPAREN t2=timeRangeCombined COMMA f=expression COMMA g=expression RPAREN
	  { $exp = func3(FuncOp_3P.DATEDIFF, stringExp($t2.range), $f.exp, $g.exp); }
	;

functionOp_np returns [Expression exp]
@init { FuncOp_NP op = FuncOp_NP.CONCAT; }
	: CONCAT LPAREN expression_list RPAREN
	  {
		if ($expression_list.list.Count == 2)
			$exp = func2(FuncOp_2P.CONCAT, $expression_list.list[0], $expression_list.list[1]);
		else
			$exp = funcN(FuncOp_NP.CONCAT, $expression_list.list);
	  }
	| ( MAXLIST { op = FuncOp_NP.MAXLIST; }
	  | MINLIST { op = FuncOp_NP.MINLIST; }
	  | AGINGBUCKET { op = FuncOp_NP.AGINGBUCKET; }
	  | CREATE_VECTOR { op = FuncOp_NP.CREATE_VECTOR; }
	  )
	  LPAREN l=expression_list RPAREN
	  { $exp = funcN(op, $l.list); }
	;

// column reference: [table.]column (also #temp.column and @tablevariable.column)
dbfield returns [Expression exp]
@init { QueryField qf = new QueryField(); }
	: ( l1=label { qf.addRef($l1.text2, ctx); } | labelHash { qf.addRef($labelHash.text2, ctx); } )
	  ('.' l2=label { qf.addRef($l2.text2, ctx); })*
	  { $exp = new Expression(); $exp.setDBField(qf); }
	| AT_LABEL { qf.addRef($AT_LABEL.text, ctx); }
	  ('.' l3=label { qf.addRef($l3.text2, ctx); })+
	  { $exp = new Expression(); $exp.setDBField(qf); }
	;

constant returns [Expression exp]
	: INTEGER { $exp = intExp($INTEGER.text); }
	| MINUS i=INTEGER { $exp = intExp("-" + $i.text); }
	| REAL { $exp = realExp($REAL.text); }
	| MINUS r=REAL { $exp = realExp("-" + $r.text); }
	| asciiStringLiteral2 { $exp = stringExp($asciiStringLiteral2.text2); }
	| TRUE { $exp = new Expression(); $exp.setBoolConst(true); }
	| FALSE { $exp = new Expression(); $exp.setBoolConst(false); }
	| NULL { $exp = nullExp(); }
	| QUERY_PARAM { $exp = queryParamExp(); }
	| LCURLY (D | T | TS) d=asciiStringLiteral2 RCURLY { $exp = dateExp($d.text2); }
	;

// 'text' with '' for a quote
asciiStringLiteral2 returns [string text2]
	: ASCIIStringLiteral { $text2 = unquote($ASCIIStringLiteral.text); }
	;

constant_list returns [List<Expression> list]
@init { $list = new List<Expression>(); }
	: a=constant { $list.Add($a.exp); } (COMMA b=constant { $list.Add($b.exp); })*
	;

expression_list returns [List<Expression> list]
@init { $list = new List<Expression>(); }
	: a=expression { $list.Add($a.exp); } (COMMA b=expression { $list.Add($b.exp); })*
	;

/* ======================================================================================
 * Conditions
 * ====================================================================================== */

// c1 OR c2 ...
searchCondition returns [WhereExpression where]
	: a=searchCondition1 { $where = $a.where; }
	  (OR b=searchCondition1 { $where = logicWhere(ExpLogic.OR, $where, $b.where); })*
	;

// c1 AND c2 ...
searchCondition1 returns [WhereExpression where]
	: a=searchCondition2 { $where = $a.where; }
	  (AND b=searchCondition2 { $where = logicWhere(ExpLogic.AND, $where, $b.where); })*
	;

searchCondition2 returns [WhereExpression where]
	: NOT a=searchCondition2 { $where = logicWhere(ExpLogic.NOT, $a.where, null); }
	| searchCondition3 { $where = $searchCondition3.where; }
	;

searchCondition3 returns [WhereExpression where]
	: LPAREN searchCondition RPAREN { $where = $searchCondition.where; }
	| predicate { $where = $predicate.where; }
	;

// x [NOT] BETWEEN a AND b  ->  x >= a AND x <= b
betweenPredicate returns [WhereExpression where]
@init { bool not = false; }
	: x=expression_l0 (NOT { not = true; })? BETWEEN a=expression_l0 AND b=expression_l0
	  {
		WhereExpression low = predicateWhere(comp(ExpComp.GTE, $x.exp, $a.exp));
		WhereExpression high = predicateWhere(comp(ExpComp.LTE, Expression.Clone($x.exp), $b.exp));
		$where = logicWhere(ExpLogic.AND, low, high);
		if (not)
			$where = logicWhere(ExpLogic.NOT, $where, null);
	  }
	;

predicate returns [WhereExpression where]
@init { bool not = false; }
	: a=expression comparisonOperator b=expression
	  { $where = predicateWhere(comp($comparisonOperator.comp, $a.exp, $b.exp)); }
	| c=expression IS (NOT { not = true; })? NULL
	  { $where = predicateWhere(comp(not ? ExpComp.NEQ : ExpComp.EQ, $c.exp, nullExp())); }
	| d=expression (NOT { not = true; })? LIKE e=expression
	  {
		$where = predicateWhere(comp(ExpComp.LIKE, $d.exp, $e.exp));
		if (not)
			$where = logicWhere(ExpLogic.NOT, $where, null);
	  }
	| f=expression (NOT { not = true; })? IN LPAREN select[vars, ctx] RPAREN
	  {
		Expression inSubquery = new Expression();
		inSubquery.setInSubquery($f.exp, $select.queryList, not);
		$where = predicateWhere(inSubquery);
	  }
	| g=expression (NOT { not = true; })? IN LPAREN constant_list RPAREN
	  {
		$where = inListWhere($g.exp, $constant_list.list);
		if (not)
			$where = logicWhere(ExpLogic.NOT, $where, null);
	  }
	| h=expression (NOT { not = true; })? IN LPAREN expression_list RPAREN
	  {
		$where = inListWhere($h.exp, $expression_list.list);
		if (not)
			$where = logicWhere(ExpLogic.NOT, $where, null);
	  }
	| EXISTS LPAREN exists=select[vars, ctx] RPAREN { $where = existsWhere($exists.queryList); }
	| betweenPredicate { $where = $betweenPredicate.where; }
	| i=expression { $where = predicateWhere($i.exp); }
	;

/* ======================================================================================
 * Window (OVER) clause
 * ====================================================================================== */

// OVER ( [PARTITION WITHOUT ...] [PARTITION BY ...] [ORDER BY ...] [ROWS UNBOUNDED PRECEDING] )
overClause returns [OverClause oc]
@init { $oc = new OverClause(); }
	: OVER LPAREN partitionwithoutclause[$oc]? partitionclause[$oc]? overorderclause[$oc]? overRowsClause[$oc]? RPAREN
	;

overRowsClause[OverClause oc]
	: ROWS UNBOUNDED PRECEDING { $oc.setRowsRange(OverRowsRange.ROWS_UNBOUNDED_PRECEDING); }
	;

partitionclause[OverClause oc]
	: PARTITION BY partitionfield[$oc] (COMMA partitionfield[$oc])*
	;

partitionfield[OverClause oc]
	: expression { $oc.addPartitionField($expression.exp); }
	;

// PARTITION WITHOUT e1, e2 | PARTITION WITHOUT FIRST | PARTITION WITHOUT LAST
partitionwithoutclause[OverClause oc]
	: PARTITION WITHOUT FIRST { $oc.setPartitionWithoutOp(PartitionWithoutOp.FIRST); }
	| PARTITION WITHOUT LAST { $oc.setPartitionWithoutOp(PartitionWithoutOp.LAST); }
	| PARTITION WITHOUT partitionwithoutfield[$oc] (COMMA partitionwithoutfield[$oc])*
	;

partitionwithoutfield[OverClause oc]
	: expression { $oc.addPartitionWithout($expression.exp); }
	;

overorderclause[OverClause oc]
	: ORDER BY overorderbyfield[$oc] (COMMA overorderbyfield[$oc])*
	;

overorderbyfield[OverClause oc]
@init { OrderDir dir = OrderDir.ASC; }
	: field2 (ASC | DESC { dir = OrderDir.DESC; })? { $oc.addOrderField($field2.col, dir); }
	;

comparisonOperator returns [ExpComp comp]
	: EQ { $comp = ExpComp.EQ; }
	| (NEQ1 | NEQ2) { $comp = ExpComp.NEQ; }
	| LT { $comp = ExpComp.LT; }
	| LTE { $comp = ExpComp.LTE; }
	| GT { $comp = ExpComp.GT; }
	| GTE { $comp = ExpComp.GTE; }
	;

/* ======================================================================================
 * FROM clause
 * ====================================================================================== */

// t1 [, t2] [JOIN t3 ON ...]...
tableclause[InMemoryQuery query]
	: a=tableclause2[$query] { $query.addTable($a.table); }
	  ( COMMA b=tableclause2[$query] { $query.addTable($b.table); }
	  | joinedTable[$query]
	  )*
	;

// ODBC outer join escape: { oj t1 LEFT OUTER JOIN t2 ON ... }
tableclause_curly[InMemoryQuery query]
	: LCURLY OJ tableclause[$query] RCURLY
	;

// a table source, pivoted or not
tableclause2[InMemoryQuery query] returns [QueryTable table]
	: tableSource[$query] { $table = $tableSource.table; }
	  (pivotTableSource[$table] { $table = $pivotTableSource.table; })?
	;

// table [[AS] alias] [WITH (NOLOCK)] | ( query ) [AS] alias | function ( parameters ) [[AS] alias]
tableSource[InMemoryQuery query] returns [QueryTable table]
@init { string alias = null; }
	: LPAREN select[vars, ctx] RPAREN AS? a=labelTr
	  {
		$table = new QueryTable();
		$table.setQueryList($select.queryList, $a.text2);
	  }
	| f=label LPAREN expression_list? RPAREN (AS? b=labelTr { alias = $b.text2; })?
	  {
		$table = new QueryTable();
		$table.setFunctionName($f.text2);
		if ($expression_list.ctx != null) {
			foreach (Expression parameter in $expression_list.list)
				$table.addFunctionExp(parameter);
		}
		$table.setFunctionAlias(alias != null ? alias : $f.text2);
	  }
	| tableName (AS? c=labelTr { alias = $c.text2; })? (WITH LPAREN NOLOCK RPAREN)?
	  {
		$table = $tableName.table;
		if (alias != null)
			$table.setAliasName(alias);
	  }
	;

// source PIVOT ( SUM ( x ) FOR y IN ( [a], [b] ) ) [AS] alias   (the printer leaves out the second ')')
pivotTableSource[QueryTable source] returns [QueryTable table]
@init { PivotTable pivot = new PivotTable(); }
	: PIVOT LPAREN aggopPivot LPAREN target=label RPAREN FOR forColumn=label IN LPAREN
	  ( c1=label { pivot.addColumn($c1.text2); } | i1=INTEGER { pivot.addColumn($i1.text); } )
	  ( COMMA ( c2=label { pivot.addColumn($c2.text2); } | i2=INTEGER { pivot.addColumn($i2.text); } ) )*
	  RPAREN RPAREN? AS? alias=label
	  {
		pivot.setSourceTable($source);
		pivot.setAggOp($aggopPivot.op);
		pivot.setAggTarget($target.text2);
		pivot.setForTarget($forColumn.text2);
		pivot.setAlias($alias.text2);
		$table = pivot.toQueryTable();
	  }
	;

aggopPivot returns [AggOp op]
	: SUM { $op = AggOp.SUM; }
	| MIN { $op = AggOp.MIN; }
	| MAX { $op = AggOp.MAX; }
	| AVG { $op = AggOp.AVG; }
	| COUNT { $op = AggOp.COUNT; }
	;

// a table by name, or INFORMATION_SCHEMA.name
tableName returns [QueryTable table]
	: INFORMATION_SCHEMA '.' label
	  {
		$table = new QueryTable();
		$table.setInformationSchema($label.text2);
	  }
	| tableLabel[ctx]
	  {
		$table = new QueryTable();
		$table.setTableName($tableLabel.text2);
	  }
	;

// [INNER | LEFT [OUTER] | RIGHT [OUTER] | FULL [OUTER] | CROSS] JOIN t [ON c1 AND c2 ...]
joinedTable[InMemoryQuery query]
@init {
	QueryJoin join = new QueryJoin();
	bool cross = false;
	bool on = false;
}
	: ( INNER { join.setJoinType(JoinType.INNER); }
	  | LEFT OUTER? { join.setJoinType(JoinType.LEFT); }
	  | RIGHT OUTER? { join.setJoinType(JoinType.RIGHT); }
	  | FULL OUTER? { join.setJoinType(JoinType.FULL_OUTER); }
	  | CROSS { cross = true; }
	  )?
	  JOIN tableclause2[$query]
	  (ON tableSearchCondition[join] { on = true; })?
	  {
		if (cross || !on)
			$query.addTable($tableclause2.table);
		else
			$query.addTable($tableclause2.table, join);
	  }
	;

// the ON clause: comparisons ANDed together
tableSearchCondition[QueryJoin join]
	: tableSearchCondition2[$join] (AND tableSearchCondition2[$join])*
	;

// a = b (a join key; other comparisons go to the join's remainder condition)
tableSearchCondition2[QueryJoin join]
	: joinField comparisonOperator joinField2 { $join.addJoinField($comparisonOperator.comp, $joinField.qf, $joinField2.qf); }
	| LPAREN tableSearchCondition[$join] RPAREN
	| tableSearchCondition3[$join]
	;

// any other condition of the ON clause (IS NULL, LIKE, IN, OR ...): ANDed into the join's remainder condition
tableSearchCondition3[QueryJoin join]
	: searchCondition3
	  {
		if ($join.remainderWhere == null)
			$join.remainderWhere = $searchCondition3.where;
		else
			$join.remainderWhere = logicWhere(ExpLogic.AND, $join.remainderWhere, $searchCondition3.where);
	  }
	;

// left side of a join comparison: a column of one of the joined tables, or an expression over them
joinField returns [QueryField qf]
	: expression
	  {
		$qf = new QueryField();
		$qf.setExpression($expression.exp);
	  }
	;

// right side of a join comparison
joinField2 returns [QueryField qf]
	: expression
	  {
		$qf = new QueryField();
		$qf.setExpression($expression.exp);
	  }
	;

// the column an UPDATE sets: [table.]column -> column
dbfield2 returns [string column]
	: (a=label { $column = $a.text2; } | labelHash { $column = $labelHash.text2; })
	  ('.' b=label { $column = $b.text2; })*
	;

/* ======================================================================================
 * Names
 * ====================================================================================== */

// a table name as stored: #temp tables (and labels registered in the program context) are
// renamed per program run
tableLabel[InMemoryProgramContext context] returns [string text2]
@init { string name = null; }
	: ( label { name = $label.text2; }
	  | labelHash { name = $labelHash.text2; }
	  | AT_LABEL { name = $AT_LABEL.text; }
	  )
	  { $text2 = $context != null ? $context.transformTableName(name) : name; }
	;

// a table alias (renamed like the table names above)
labelTr returns [string text2]
	: label { $text2 = transform($label.text2); }
	| labelHash { $text2 = transform($labelHash.text2); }
	;

labelHash returns [string text2]
	: HASH_LABEL { $text2 = $HASH_LABEL.text; }
	;

// a name: identifier, [name], "name", or a keyword that is not reserved
label returns [string text2]
	: t=( TXT_LABEL | SB_LABEL | DQ_LABEL
	    | D | DD | W | WW | ISO_WEEK | M | MM | Q | Y | T | TS | YY | YYYY | H | HH | N | S
	    | DAY | WEEK | MONTH | QUARTER | YEAR | HOUR | MINUTE | SECOND | DATE | TEXT
	    | FIRST | LAST | MODE | MEDIAN | RANK | COUNT | VALUES | INDEX | VIEW | FUNCTION | PROCEDURE
	    )
	  { $text2 = $t.text; }
	;

// a variable type
impDatatype returns [ImpDataTypes type]
	: (VARCHAR | NVARCHAR | CHAR | NCHAR) textlen? { $type = ImpDataTypes.STRING; }
	| (TEXT | NTEXT) { $type = ImpDataTypes.STRING; }
	| (DATETIME | DATE) { $type = ImpDataTypes.DATETIME; }
	| (INT | INTEGER_KEYWORD | SMALLINT | TINYINT) { $type = ImpDataTypes.INT32; }
	| (BIGINT | LONG_KEYWORD) { $type = ImpDataTypes.INT64; }
	| (FLOAT | DOUBLE | REAL_KEYWORD) { $type = ImpDataTypes.DOUBLE; }
	| BIT { $type = ImpDataTypes.BOOLEAN; }
	| DECIMAL decimallen? { $type = ImpDataTypes.DECIMAL; }
	| UNIQUEIDENTIFIER { $type = ImpDataTypes.GUID; }
	| VECTOR textlen? { $type = ImpDataTypes.VECTOR; }
	;

// a date part keyword, as the date functions spell it
timeRange returns [string range]
	: (D | DD | DAY) { $range = "dd"; }
	| (W | WW | WEEK) { $range = "ww"; }
	| ISO_WEEK { $range = "iso_week"; }
	| (M | MM | MONTH) { $range = "mm"; }
	| (Q | QUARTER) { $range = "q"; }
	| (Y | YY | YYYY | YEAR) { $range = "yyyy"; }
	| (H | HH | HOUR) { $range = "hh"; }
	| (N | MINUTE) { $range = "n"; }
	| (S | SECOND) { $range = "s"; }
	;

/* ======================================================================================
 * Lexer. Keywords are case-insensitive; they come before TXT_LABEL so that a keyword wins
 * over an identifier of the same length. The order of the rules fixes the token numbers.
 * ====================================================================================== */

TRUE : T R U E ;
FALSE : F A L S E ;
OJ : O J ;
QUERY_PARAM : '?' ;
COMMA : ',' ;
FN : F N ;
NOCACHE : N O C A C H E ;
PRESERVETEMP : P R E S E R V E T E M P ;
IGNOREDELETED : I G N O R E D E L E T E D ;
CACHE : C A C H E ;
CACHEABLE : C A C H E A B L E ;
SELECT1 : S E L E C T ;
INTO : I N T O ;
DROP : D R O P ;
TABLE : T A B L E ;
DELETE : D E L E T E ;
UPDATE : U P D A T E ;
WHERE : W H E R E ;
AND : A N D ;
SET : S E T ;
DECLARE : D E C L A R E ;
BETWEEN : B E T W E E N ;
INNER : I N N E R ;
CROSS : C R O S S ;
JOIN : J O I N ;
FULL : F U L L ;
OUTER : O U T E R ;
LEFT : L E F T ;
PIVOT : P I V O T ;
FOR : F O R ;
OBJECT_ID : O B J E C T '_' I D ;
CSTR : C S T R ;
TRIM : T R I M ;
LTRIM : L T R I M ;
RTRIM : R T R I M ;
REVERSE : R E V E R S E ;
CDATE : C D A T E ;
DATE_PARSE : D A T E '_' P A R S E ;
RIGHT : R I G H T ;
CONCAT : C O N C A T ;
SUBSTRING : S U B S T R I N G ;
STRINGSPLIT : S T R I N G S P L I T ;
FORMAT : F O R M A T ;
QUERYLOG : Q U E R Y L O G ;
QUERYLIMIT : Q U E R Y L I M I T ;
CALENDARWEEKRULE : C A L E N D A R W E E K R U L E ;
LEN : L E N ;
EXP : E X P ;
INT : I N T ;
UCASE : U C A S E ;
LCASE : L C A S E ;
NOT : N O T ;
OR : O R ;
ON : O N ;
IN : I N ;
LIKE : L I K E ;
FROM : F R O M ;
GROUP : G R O U P ;
GROUP_CONCAT : G R O U P '_' C O N C A T ;
SEPARATOR : S E P A R A T O R ;
GROUPING : G R O U P I N G ;
SETS : S E T S ;
ORDER : O R D E R ;
ASC : A S C ;
DESC : D E S C ;
BY : B Y ;
SUM : S U M ;
RANK : R A N K ;
DENSE_RANK : D E N S E '_' R A N K ;
ROW_NUMBER : R O W '_' N U M B E R ;
MIN : M I N ;
MAX : M A X ;
AVG : A V G ;
VAR : V A R ;
VARP : V A R P ;
STDEV : S T D E V ;
STDEVP : S T D E V P ;
MODE : M O D E ;
MEDIAN : M E D I A N ;
PERCENTILE_DISC : P E R C E N T I L E '_' D I S C ;
PERCENTILE_CONT : P E R C E N T I L E '_' C O N T ;
VARIANCE : V A R I A N C E ;
VARIANCE_P : V A R I A N C E '_' P ;
STDDEV : S T D D E V ;
STDDEV_P : S T D D E V '_' P ;
BALANCE : B A L A N C E ;
BALANCEWITHZEROES : B A L A N C E W I T H Z E R O E S ;
TIMESHIFT : T I M E S H I F T ;
BALORIG : B A L O R I G ;
OPENBAL : O P E N B A L ;
OPENBALWITHZEROES : O P E N B A L W I T H Z E R O E S ;
LASTCHILD : L A S T C H I L D ;
LASTPRICE : L A S T P R I C E ;
LASTPRICEWITHZEROES : L A S T P R I C E W I T H Z E R O E S ;
LASTNONEMPTYCHILD : L A S T N O N E M P T Y C H I L D ;
CLOSEBAL : C L O S E B A L ;
CLOSEBALWITHZEROES : C L O S E B A L W I T H Z E R O E S ;
VECTOR_DISTANCE : V E C T O R '_' D I S T A N C E ;
COUNT : C O U N T ;
DAY : D A Y ;
DAYOFWEEK : D A Y O F W E E K ;
WEEKDAY : W E E K D A Y ;
DAYOFYEAR : D A Y O F Y E A R ;
WEEK : W E E K ;
QUARTER : Q U A R T E R ;
ABS : A B S ;
IIF : I I F ;
IF : I F ;
FLOOR : F L O O R ;
CEILING : C E I L I N G ;
TRUNC : T R U N C ;
RANDOM : R A N D O M ;
RAND : R A N D ;
NEWID : N E W I D ;
TRUNCATE : T R U N C A T E ;
CHARINDEX : C H A R I N D E X ;
CHARINDEXSTD : C H A R I N D E X S T D ;
CLUSTERED : C L U S T E R E D ;
INDEX : I N D E X ;
INSERT : I N S E R T ;
VALUES : V A L U E S ;
REMOVE : R E M O V E ;
ASCII : A S C I I ;
CONTAINS : C O N T A I N S ;
CONTAINS_SEQ : C O N T A I N S '_' S E Q ;
STARTSWITH : S T A R T S W I T H ;
ENDSWITH : E N D S W I T H ;
MONTH : M O N T H ;
MONTHNAME : M O N T H N A M E ;
LIMIT : L I M I T ;
TOP : T O P ;
HAVING : H A V I N G ;
YEAR : Y E A R ;
DISTINCT : D I S T I N C T ;
DATESERIAL : D A T E S E R I A L ;
DATEADD : D A T E A D D ;
TIMESTAMPADD : T I M E S T A M P A D D ;
DATEDIFFMILLISECOND : D A T E D I F F M I L L I S E C O N D ;
DATEDIFFTICK : D A T E D I F F T I C K ;
DATEDIFF : D A T E D I F F ;
COLUMNEXISTS : C O L U M N E X I S T S ;
EXISTS : E X I S T S ;
DATEPART : D A T E P A R T ;
EXTRACT : E X T R A C T ;
COALESCE : C O A L E S C E ;
REPLACE : R E P L A C E ;
REPLICATE : R E P L I C A T E ;
MAXLIST : M A X L I S T ;
MINLIST : M I N L I S T ;
AGINGBUCKET : A G I N G B U C K E T ;
CREATE_VECTOR : C R E A T E '_' V E C T O R ;
AS : A S ;
SIGN : S I G N ;
CASE : C A S E ;
CAST : C A S T ;
SAFECAST : S A F E C A S T ;
WHEN : W H E N ;
THEN : T H E N ;
ELSE : E L S E ;
END : E N D ;
NULL : N U L L ;
UNION : U N I O N ;
INTERSECT : I N T E R S E C T ;
EXCEPT : E X C E P T ;
MINUS_ : M I N U S ;
TRY : T R Y ;
CATCH : C A T C H ;
POW : P O W ;
POWER : P O W E R ;
ROUND : R O U N D ;
ALTER : A L T E R ;
VOLATILE : V O L A T I L E ;
WITH : W I T H ;
WITHIN : W I T H I N ;
ROLLUP : R O L L U P ;
RECURSIVE : R E C U R S I V E ;
FIRST : F I R S T ;
LAST : L A S T ;
SQRT : S Q R T ;
LOG : L O G ;
SIN : S I N ;
COS : C O S ;
TAN : T A N ;
SINH : S I N H ;
COSH : C O S H ;
TANH : T A N H ;
ASIN : A S I N ;
ACOS : A C O S ;
ATAN : A T A N ;
ATAN2 : A T A N '2' ;
AVGDIV : A V G D I V ;
ALL : A L L ;
MOD2 : M O D ;
DATE : D A T E ;
GETDATE : G E T D A T E ;
GETUTCDATE : G E T U T C D A T E ;
ROWCOUNTER : R O W C O U N T E R ;
UNDERSCORE_INDEX : '_' I N D E X ;
IS : I S ;
ISNULL : I S N U L L ;
NOLASTNULL : N O L A S T N U L L ;
ISNULLOREMPTY : I S N U L L O R E M P T Y ;
ISNUMERIC : I S N U M E R I C ;
EXEC : E X E C ;
EXECUTE : E X E C U T E ;
OVER : O V E R ;
PARTITION : P A R T I T I O N ;
WITHOUT : W I T H O U T ;
IGNORE_PARENT : I G N O R E '_' P A R E N T ;
ROWS : R O W S ;
UNBOUNDED : U N B O U N D E D ;
PRECEDING : P R E C E D I N G ;
NOLOCK : N O L O C K ;
CAST_NUM_AS_BYTE : C A S T '_' N U M '_' A S '_' B Y T E ;
CAST_NUM_AS_SHORT : C A S T '_' N U M '_' A S '_' S H O R T ;
CAST_NUM_AS_INT : C A S T '_' N U M '_' A S '_' I N T ;
CAST_NUM_AS_LONG : C A S T '_' N U M '_' A S '_' L O N G ;
CAST_NUM_AS_SINGLE : C A S T '_' N U M '_' A S '_' S I N G L E ;
CAST_NUM_AS_DOUBLE : C A S T '_' N U M '_' A S '_' D O U B L E ;
CAST_NUM_AS_DECIMAL : C A S T '_' N U M '_' A S '_' D E C I M A L ;
CAST_AS_BYTE : C A S T '_' A S '_' B Y T E ;
CAST_AS_SHORT : C A S T '_' A S '_' S H O R T ;
CAST_AS_INT : C A S T '_' A S '_' I N T ;
CAST_AS_LONG : C A S T '_' A S '_' L O N G ;
CAST_AS_BOOL : C A S T '_' A S '_' B O O L ;
CAST_AS_SINGLE : C A S T '_' A S '_' S I N G L E ;
CAST_AS_DOUBLE : C A S T '_' A S '_' D O U B L E ;
CAST_AS_DECIMAL : C A S T '_' A S '_' D E C I M A L ;
CAST_AS_VECTOR : C A S T '_' A S '_' V E C T O R ;
CAST_AS_UNIQUEIDENTIFIER : C A S T '_' A S '_' U N I Q U E I D E N T I F I E R ;
CAST_STR_AS_INT : C A S T '_' S T R '_' A S '_' I N T ;
CAST_STR_AS_LONG : C A S T '_' S T R '_' A S '_' L O N G ;
CAST_STR_AS_DOUBLE : C A S T '_' S T R '_' A S '_' D O U B L E ;
CAST_STR_AS_DECIMAL : C A S T '_' S T R '_' A S '_' D E C I M A L ;
CONVERT : C O N V E R T ;
SQL_BIGINT : S Q L '_' B I G I N T ;
SQL_BIT : S Q L '_' B I T ;
SQL_CHAR : S Q L '_' C H A R ;
SQL_DATE : S Q L '_' D A T E ;
SQL_TIMESTAMP : S Q L '_' T I M E S T A M P ;
SQL_DECIMAL : S Q L '_' D E C I M A L ;
SQL_DOUBLE : S Q L '_' D O U B L E ;
SQL_FLOAT : S Q L '_' F L O A T ;
SQL_INTEGER : S Q L '_' I N T E G E R ;
SQL_LONGVARCHAR : S Q L '_' L O N G V A R C H A R ;
SQL_REAL : S Q L '_' R E A L ;
SQL_SMALLINT : S Q L '_' S M A L L I N T ;
SQL_TINYINT : S Q L '_' T I N Y I N T ;
SQL_VARCHAR : S Q L '_' V A R C H A R ;
COLLATE : C O L L A T E ;
INFORMATION_SCHEMA : I N F O R M A T I O N '_' S C H E M A ;
BIGINT : B I G I N T ;
BIT : B I T ;
CHAR : C H A R ;
NCHAR : N C H A R ;
TEXT : T E X T ;
NTEXT : N T E X T ;
DATETIME : D A T E T I M E ;
DECIMAL : D E C I M A L ;
DOUBLE : D O U B L E ;
VECTOR : V E C T O R ;
FLOAT : F L O A T ;
INTEGER_KEYWORD : I N T E G E R ;
REAL_KEYWORD : R E A L ;
LONG_KEYWORD : L O N G ;
SMALLINT : S M A L L I N T ;
TINYINT : T I N Y I N T ;
VARCHAR : V A R C H A R ;
NVARCHAR : N V A R C H A R ;
UNIQUEIDENTIFIER : U N I Q U E I D E N T I F I E R ;
SQL_TSI_SECOND : S Q L '_' T S I '_' S E C O N D ;
SQL_TSI_MINUTE : S Q L '_' T S I '_' M I N U T E ;
SQL_TSI_HOUR : S Q L '_' T S I '_' H O U R ;
SQL_TSI_DAY : S Q L '_' T S I '_' D A Y ;
SQL_TSI_WEEK : S Q L '_' T S I '_' W E E K ;
SQL_TSI_MONTH : S Q L '_' T S I '_' M O N T H ;
SQL_TSI_QUARTER : S Q L '_' T S I '_' Q U A R T E R ;
SQL_TSI_YEAR : S Q L '_' T S I '_' Y E A R ;
CREATE : C R E A T E ;
PROCEDURE : P R O C E D U R E ;
DEFAULT : D E F A U L T ;
FUNCTION : F U N C T I O N ;
VIEW : V I E W ;
PARTITIONED : P A R T I T I O N E D ;
RETURN : R E T U R N ;
PRINT : P R I N T ;
BREAKPOINT : B R E A K P O I N T ;
RETURNS : R E T U R N S ;
BEGIN : B E G I N ;
COLUMNIZE : C O L U M N I Z E ;
BREAK : B R E A K ;
CONTINUE : C O N T I N U E ;
WHILE : W H I L E ;
D : [dD] ;
DD : D D ;
WW : W W ;
ISO_WEEK : I S O '_' W E E K ;
W : [wW] ;
M : [mM] ;
MM : M M ;
Q : [qQ] ;
Y : [yY] ;
T : [tT] ;
TS : T S ;
YY : Y Y ;
YYYY : Y Y Y Y ;
HH : H H ;
H : [hH] ;
N : [nN] ;
S : [sS] ;
MINUTE : M I N U T E ;
HOUR : H O U R ;
SECOND : S E C O N D ;
// #temp table
HASH_LABEL : '#' [A-Za-z0-9_#]+ ;
// (# and @ inside a name: the run-time names of temp tables, _#t______12, read back unbracketed)
TXT_LABEL : [A-Za-z_] [A-Za-z0-9_$#@]* ;
// @variable / @table variable
AT_LABEL : '@' [A-Za-z0-9_@#$]+ ;
// [name] with ]] for ]
SB_LABEL : '[' ( ~']' | ']]' )* ']' {
		this.Text = this.Text.Substring(1, this.Text.Length-2).Replace("]]","]"); 
	} ;
// "name" with "" for "
DQ_LABEL : '"' ( ~'"' | '""' )* '"' {
		this.Text = this.Text.Substring(1, this.Text.Length-2).Replace("\"\"", "\""); 
	} ;

INTEGER : DEC_DIGIT+ ;
REAL : DEC_DIGIT+ '.' DEC_DIGIT* (E [+\-]? DEC_DIGIT+)?
	| '.' DEC_DIGIT+ (E [+\-]? DEC_DIGIT+)?
	| DEC_DIGIT+ E [+\-]? DEC_DIGIT+
	;
// the 4 fragments between DQ_LABEL and SPACE keep SPACE and COMMENT at rule indexes 332 and 333
fragment DEC_DIGIT : [0-9] ;
fragment HEX_DIGIT : [0-9A-Fa-f] ;
fragment ESC : '\\' . ;
fragment E : [eE] ;

EQ : '=' ;
NEQ1 : '!=' ;
NEQ2 : '<>' ;
LTE : '<=' ;
LT : '<' ;
GTE : '>=' ;
GT : '>' ;

SPACE : [ \t\r\n\f]+ {Skip();} ;
COMMENT : ( '--' ~[\r\n]* | '/*' .*? '*/' ) {Skip();} ;

PLUS : '+' ;
MINUS : '-' ;
STAR : '*' ;
MOD : '%' ;
DIVIDE : '/' ;
CONCAT_OP : '||' ;
LPAREN : '(' ;
RPAREN : ')' ;
LCURLY : '{' ;
RCURLY : '}' ;
ASCIIStringLiteral : '\'' ( ~'\'' | '\'\'' )* '\'' ;

// letters of the case-insensitive keywords (D H M N Q S T W Y are tokens themselves and are used as such)
fragment A : [aA] ;
fragment B : [bB] ;
fragment C : [cC] ;
fragment F : [fF] ;
fragment G : [gG] ;
fragment I : [iI] ;
fragment J : [jJ] ;
fragment K : [kK] ;
fragment L : [lL] ;
fragment O : [oO] ;
fragment P : [pP] ;
fragment R : [rR] ;
fragment U : [uU] ;
fragment V : [vV] ;
fragment X : [xX] ;
fragment Z : [zZ] ;
