namespace irdb
{
  using Antlr4.Runtime.Misc;
  using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
  using IToken = Antlr4.Runtime.IToken;

  /// <summary>
  /// This interface defines a complete listener for a parse tree produced by
  /// <see cref="irdbParserParser"/>.
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
  [System.CLSCompliant(false)]
  public interface IirdbParserListener : IParseTreeListener {
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterParseProgram([NotNull] irdbParserParser.ParseProgramContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitParseProgram([NotNull] irdbParserParser.ParseProgramContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterParseProgram2([NotNull] irdbParserParser.ParseProgram2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitParseProgram2([NotNull] irdbParserParser.ParseProgram2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram3w"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterParseProgram3w([NotNull] irdbParserParser.ParseProgram3wContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram3w"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitParseProgram3w([NotNull] irdbParserParser.ParseProgram3wContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterParseProgram3([NotNull] irdbParserParser.ParseProgram3Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitParseProgram3([NotNull] irdbParserParser.ParseProgram3Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.select"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSelect([NotNull] irdbParserParser.SelectContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.select"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSelect([NotNull] irdbParserParser.SelectContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.setQueryLog"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSetQueryLog([NotNull] irdbParserParser.SetQueryLogContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.setQueryLog"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSetQueryLog([NotNull] irdbParserParser.SetQueryLogContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.setCalendarWeekRule"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSetCalendarWeekRule([NotNull] irdbParserParser.SetCalendarWeekRuleContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.setCalendarWeekRule"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSetCalendarWeekRule([NotNull] irdbParserParser.SetCalendarWeekRuleContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.setQueryLimit"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSetQueryLimit([NotNull] irdbParserParser.SetQueryLimitContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.setQueryLimit"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSetQueryLimit([NotNull] irdbParserParser.SetQueryLimitContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.withStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterWithStatement([NotNull] irdbParserParser.WithStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.withStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitWithStatement([NotNull] irdbParserParser.WithStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.withStatement2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterWithStatement2([NotNull] irdbParserParser.WithStatement2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.withStatement2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitWithStatement2([NotNull] irdbParserParser.WithStatement2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.selectStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSelectStatement([NotNull] irdbParserParser.SelectStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.selectStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSelectStatement([NotNull] irdbParserParser.SelectStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.dropTableStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDropTableStatement([NotNull] irdbParserParser.DropTableStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.dropTableStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDropTableStatement([NotNull] irdbParserParser.DropTableStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.dropProcedureStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDropProcedureStatement([NotNull] irdbParserParser.DropProcedureStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.dropProcedureStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDropProcedureStatement([NotNull] irdbParserParser.DropProcedureStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.dropFunctionStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDropFunctionStatement([NotNull] irdbParserParser.DropFunctionStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.dropFunctionStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDropFunctionStatement([NotNull] irdbParserParser.DropFunctionStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.dropViewStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDropViewStatement([NotNull] irdbParserParser.DropViewStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.dropViewStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDropViewStatement([NotNull] irdbParserParser.DropViewStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.alterTableSetVolatileStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterAlterTableSetVolatileStatement([NotNull] irdbParserParser.AlterTableSetVolatileStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.alterTableSetVolatileStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitAlterTableSetVolatileStatement([NotNull] irdbParserParser.AlterTableSetVolatileStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.deletequery"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDeletequery([NotNull] irdbParserParser.DeletequeryContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.deletequery"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDeletequery([NotNull] irdbParserParser.DeletequeryContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.updateQuery"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterUpdateQuery([NotNull] irdbParserParser.UpdateQueryContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.updateQuery"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitUpdateQuery([NotNull] irdbParserParser.UpdateQueryContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.declareStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDeclareStatement([NotNull] irdbParserParser.DeclareStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.declareStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDeclareStatement([NotNull] irdbParserParser.DeclareStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.setStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSetStatement([NotNull] irdbParserParser.SetStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.setStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSetStatement([NotNull] irdbParserParser.SetStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.returnStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterReturnStatement([NotNull] irdbParserParser.ReturnStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.returnStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitReturnStatement([NotNull] irdbParserParser.ReturnStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.printStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterPrintStatement([NotNull] irdbParserParser.PrintStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.printStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitPrintStatement([NotNull] irdbParserParser.PrintStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.breakpointStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterBreakpointStatement([NotNull] irdbParserParser.BreakpointStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.breakpointStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitBreakpointStatement([NotNull] irdbParserParser.BreakpointStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createProcedure"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateProcedure([NotNull] irdbParserParser.CreateProcedureContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createProcedure"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateProcedure([NotNull] irdbParserParser.CreateProcedureContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createProcedure2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateProcedure2([NotNull] irdbParserParser.CreateProcedure2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createProcedure2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateProcedure2([NotNull] irdbParserParser.CreateProcedure2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createFunction"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateFunction([NotNull] irdbParserParser.CreateFunctionContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createFunction"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateFunction([NotNull] irdbParserParser.CreateFunctionContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createFunction2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateFunction2([NotNull] irdbParserParser.CreateFunction2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createFunction2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateFunction2([NotNull] irdbParserParser.CreateFunction2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createView"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateView([NotNull] irdbParserParser.CreateViewContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createView"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateView([NotNull] irdbParserParser.CreateViewContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createView2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateView2([NotNull] irdbParserParser.CreateView2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createView2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateView2([NotNull] irdbParserParser.CreateView2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.columnizeStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterColumnizeStatement([NotNull] irdbParserParser.ColumnizeStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.columnizeStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitColumnizeStatement([NotNull] irdbParserParser.ColumnizeStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createClusteredIndexStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateClusteredIndexStatement([NotNull] irdbParserParser.CreateClusteredIndexStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createClusteredIndexStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateClusteredIndexStatement([NotNull] irdbParserParser.CreateClusteredIndexStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createTableStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateTableStatement([NotNull] irdbParserParser.CreateTableStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createTableStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateTableStatement([NotNull] irdbParserParser.CreateTableStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.createTableDatatype"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCreateTableDatatype([NotNull] irdbParserParser.CreateTableDatatypeContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.createTableDatatype"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCreateTableDatatype([NotNull] irdbParserParser.CreateTableDatatypeContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.insertStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterInsertStatement([NotNull] irdbParserParser.InsertStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.insertStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitInsertStatement([NotNull] irdbParserParser.InsertStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.parseSPVars"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterParseSPVars([NotNull] irdbParserParser.ParseSPVarsContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.parseSPVars"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitParseSPVars([NotNull] irdbParserParser.ParseSPVarsContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.ifStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterIfStatement([NotNull] irdbParserParser.IfStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.ifStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitIfStatement([NotNull] irdbParserParser.IfStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tryCatchStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTryCatchStatement([NotNull] irdbParserParser.TryCatchStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tryCatchStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTryCatchStatement([NotNull] irdbParserParser.TryCatchStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.whileStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterWhileStatement([NotNull] irdbParserParser.WhileStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.whileStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitWhileStatement([NotNull] irdbParserParser.WhileStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.execStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExecStatement([NotNull] irdbParserParser.ExecStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.execStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExecStatement([NotNull] irdbParserParser.ExecStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.execDynamicStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExecDynamicStatement([NotNull] irdbParserParser.ExecDynamicStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.execDynamicStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExecDynamicStatement([NotNull] irdbParserParser.ExecDynamicStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.mainquery"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterMainquery([NotNull] irdbParserParser.MainqueryContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.mainquery"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitMainquery([NotNull] irdbParserParser.MainqueryContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.whereclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterWhereclause([NotNull] irdbParserParser.WhereclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.whereclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitWhereclause([NotNull] irdbParserParser.WhereclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.havingclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterHavingclause([NotNull] irdbParserParser.HavingclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.havingclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitHavingclause([NotNull] irdbParserParser.HavingclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.groupclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterGroupclause([NotNull] irdbParserParser.GroupclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.groupclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitGroupclause([NotNull] irdbParserParser.GroupclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.groupbyfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterGroupbyfield([NotNull] irdbParserParser.GroupbyfieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.groupbyfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitGroupbyfield([NotNull] irdbParserParser.GroupbyfieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.groupingsetLists"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterGroupingsetLists([NotNull] irdbParserParser.GroupingsetListsContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.groupingsetLists"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitGroupingsetLists([NotNull] irdbParserParser.GroupingsetListsContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.groupingsetList"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterGroupingsetList([NotNull] irdbParserParser.GroupingsetListContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.groupingsetList"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitGroupingsetList([NotNull] irdbParserParser.GroupingsetListContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.limitclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterLimitclause([NotNull] irdbParserParser.LimitclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.limitclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitLimitclause([NotNull] irdbParserParser.LimitclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.topclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTopclause([NotNull] irdbParserParser.TopclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.topclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTopclause([NotNull] irdbParserParser.TopclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.orderclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterOrderclause([NotNull] irdbParserParser.OrderclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.orderclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitOrderclause([NotNull] irdbParserParser.OrderclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.orderbyfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterOrderbyfield([NotNull] irdbParserParser.OrderbyfieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.orderbyfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitOrderbyfield([NotNull] irdbParserParser.OrderbyfieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFieldclause([NotNull] irdbParserParser.FieldclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFieldclause([NotNull] irdbParserParser.FieldclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldSelect"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFieldSelect([NotNull] irdbParserParser.FieldSelectContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldSelect"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFieldSelect([NotNull] irdbParserParser.FieldSelectContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldclauseUpdate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFieldclauseUpdate([NotNull] irdbParserParser.FieldclauseUpdateContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldclauseUpdate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFieldclauseUpdate([NotNull] irdbParserParser.FieldclauseUpdateContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldUpdate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFieldUpdate([NotNull] irdbParserParser.FieldUpdateContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldUpdate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFieldUpdate([NotNull] irdbParserParser.FieldUpdateContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.field"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterField([NotNull] irdbParserParser.FieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.field"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitField([NotNull] irdbParserParser.FieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.field2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterField2([NotNull] irdbParserParser.Field2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.field2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitField2([NotNull] irdbParserParser.Field2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.aggExpression"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterAggExpression([NotNull] irdbParserParser.AggExpressionContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.aggExpression"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitAggExpression([NotNull] irdbParserParser.AggExpressionContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression([NotNull] irdbParserParser.ExpressionContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression([NotNull] irdbParserParser.ExpressionContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.caseStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCaseStatement([NotNull] irdbParserParser.CaseStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.caseStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCaseStatement([NotNull] irdbParserParser.CaseStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.caseStatement1"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCaseStatement1([NotNull] irdbParserParser.CaseStatement1Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.caseStatement1"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCaseStatement1([NotNull] irdbParserParser.CaseStatement1Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.caseStatement2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCaseStatement2([NotNull] irdbParserParser.CaseStatement2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.caseStatement2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCaseStatement2([NotNull] irdbParserParser.CaseStatement2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.coalesceStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterCoalesceStatement([NotNull] irdbParserParser.CoalesceStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.coalesceStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitCoalesceStatement([NotNull] irdbParserParser.CoalesceStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.iifStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterIifStatement([NotNull] irdbParserParser.IifStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.iifStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitIifStatement([NotNull] irdbParserParser.IifStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.isnullStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterIsnullStatement([NotNull] irdbParserParser.IsnullStatementContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.isnullStatement"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitIsnullStatement([NotNull] irdbParserParser.IsnullStatementContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l0"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression_l0([NotNull] irdbParserParser.Expression_l0Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l0"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression_l0([NotNull] irdbParserParser.Expression_l0Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l1"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression_l1([NotNull] irdbParserParser.Expression_l1Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l1"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression_l1([NotNull] irdbParserParser.Expression_l1Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression_l2([NotNull] irdbParserParser.Expression_l2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression_l2([NotNull] irdbParserParser.Expression_l2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression_l3([NotNull] irdbParserParser.Expression_l3Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression_l3([NotNull] irdbParserParser.Expression_l3Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l4"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression_l4([NotNull] irdbParserParser.Expression_l4Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l4"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression_l4([NotNull] irdbParserParser.Expression_l4Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l5"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression_l5([NotNull] irdbParserParser.Expression_l5Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l5"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression_l5([NotNull] irdbParserParser.Expression_l5Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.subexpression"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSubexpression([NotNull] irdbParserParser.SubexpressionContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.subexpression"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSubexpression([NotNull] irdbParserParser.SubexpressionContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.aggOp"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterAggOp([NotNull] irdbParserParser.AggOpContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.aggOp"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitAggOp([NotNull] irdbParserParser.AggOpContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.aggOpList"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterAggOpList([NotNull] irdbParserParser.AggOpListContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.aggOpList"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitAggOpList([NotNull] irdbParserParser.AggOpListContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.func1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFunc1p([NotNull] irdbParserParser.Func1pContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.func1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFunc1p([NotNull] irdbParserParser.Func1pContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.timeRangeCombined"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTimeRangeCombined([NotNull] irdbParserParser.TimeRangeCombinedContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.timeRangeCombined"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTimeRangeCombined([NotNull] irdbParserParser.TimeRangeCombinedContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.convert_2p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterConvert_2p([NotNull] irdbParserParser.Convert_2pContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.convert_2p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitConvert_2p([NotNull] irdbParserParser.Convert_2pContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.convert_1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterConvert_1p([NotNull] irdbParserParser.Convert_1pContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.convert_1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitConvert_1p([NotNull] irdbParserParser.Convert_1pContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.safeconvert_1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSafeconvert_1p([NotNull] irdbParserParser.Safeconvert_1pContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.safeconvert_1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSafeconvert_1p([NotNull] irdbParserParser.Safeconvert_1pContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.textlen"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTextlen([NotNull] irdbParserParser.TextlenContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.textlen"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTextlen([NotNull] irdbParserParser.TextlenContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.decimallen"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDecimallen([NotNull] irdbParserParser.DecimallenContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.decimallen"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDecimallen([NotNull] irdbParserParser.DecimallenContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFunctionOp_1p([NotNull] irdbParserParser.FunctionOp_1pContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_1p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFunctionOp_1p([NotNull] irdbParserParser.FunctionOp_1pContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_2p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFunctionOp_2p([NotNull] irdbParserParser.FunctionOp_2pContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_2p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFunctionOp_2p([NotNull] irdbParserParser.FunctionOp_2pContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_3p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFunctionOp_3p([NotNull] irdbParserParser.FunctionOp_3pContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_3p"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFunctionOp_3p([NotNull] irdbParserParser.FunctionOp_3pContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_np"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterFunctionOp_np([NotNull] irdbParserParser.FunctionOp_npContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_np"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitFunctionOp_np([NotNull] irdbParserParser.FunctionOp_npContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.dbfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDbfield([NotNull] irdbParserParser.DbfieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.dbfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDbfield([NotNull] irdbParserParser.DbfieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.constant"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterConstant([NotNull] irdbParserParser.ConstantContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.constant"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitConstant([NotNull] irdbParserParser.ConstantContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.asciiStringLiteral2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterAsciiStringLiteral2([NotNull] irdbParserParser.AsciiStringLiteral2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.asciiStringLiteral2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitAsciiStringLiteral2([NotNull] irdbParserParser.AsciiStringLiteral2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.constant_list"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterConstant_list([NotNull] irdbParserParser.Constant_listContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.constant_list"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitConstant_list([NotNull] irdbParserParser.Constant_listContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_list"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterExpression_list([NotNull] irdbParserParser.Expression_listContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_list"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitExpression_list([NotNull] irdbParserParser.Expression_listContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSearchCondition([NotNull] irdbParserParser.SearchConditionContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSearchCondition([NotNull] irdbParserParser.SearchConditionContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition1"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSearchCondition1([NotNull] irdbParserParser.SearchCondition1Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition1"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSearchCondition1([NotNull] irdbParserParser.SearchCondition1Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSearchCondition2([NotNull] irdbParserParser.SearchCondition2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSearchCondition2([NotNull] irdbParserParser.SearchCondition2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterSearchCondition3([NotNull] irdbParserParser.SearchCondition3Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitSearchCondition3([NotNull] irdbParserParser.SearchCondition3Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.betweenPredicate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterBetweenPredicate([NotNull] irdbParserParser.BetweenPredicateContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.betweenPredicate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitBetweenPredicate([NotNull] irdbParserParser.BetweenPredicateContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.predicate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterPredicate([NotNull] irdbParserParser.PredicateContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.predicate"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitPredicate([NotNull] irdbParserParser.PredicateContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.overClause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterOverClause([NotNull] irdbParserParser.OverClauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.overClause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitOverClause([NotNull] irdbParserParser.OverClauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.overRowsClause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterOverRowsClause([NotNull] irdbParserParser.OverRowsClauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.overRowsClause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitOverRowsClause([NotNull] irdbParserParser.OverRowsClauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterPartitionclause([NotNull] irdbParserParser.PartitionclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitPartitionclause([NotNull] irdbParserParser.PartitionclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterPartitionfield([NotNull] irdbParserParser.PartitionfieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitPartitionfield([NotNull] irdbParserParser.PartitionfieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionwithoutclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterPartitionwithoutclause([NotNull] irdbParserParser.PartitionwithoutclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionwithoutclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitPartitionwithoutclause([NotNull] irdbParserParser.PartitionwithoutclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionwithoutfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterPartitionwithoutfield([NotNull] irdbParserParser.PartitionwithoutfieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionwithoutfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitPartitionwithoutfield([NotNull] irdbParserParser.PartitionwithoutfieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.overorderclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterOverorderclause([NotNull] irdbParserParser.OverorderclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.overorderclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitOverorderclause([NotNull] irdbParserParser.OverorderclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.overorderbyfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterOverorderbyfield([NotNull] irdbParserParser.OverorderbyfieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.overorderbyfield"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitOverorderbyfield([NotNull] irdbParserParser.OverorderbyfieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.comparisonOperator"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterComparisonOperator([NotNull] irdbParserParser.ComparisonOperatorContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.comparisonOperator"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitComparisonOperator([NotNull] irdbParserParser.ComparisonOperatorContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableclause([NotNull] irdbParserParser.TableclauseContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableclause"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableclause([NotNull] irdbParserParser.TableclauseContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableclause_curly"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableclause_curly([NotNull] irdbParserParser.Tableclause_curlyContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableclause_curly"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableclause_curly([NotNull] irdbParserParser.Tableclause_curlyContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableclause2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableclause2([NotNull] irdbParserParser.Tableclause2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableclause2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableclause2([NotNull] irdbParserParser.Tableclause2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSource"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableSource([NotNull] irdbParserParser.TableSourceContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSource"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableSource([NotNull] irdbParserParser.TableSourceContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.pivotTableSource"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterPivotTableSource([NotNull] irdbParserParser.PivotTableSourceContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.pivotTableSource"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitPivotTableSource([NotNull] irdbParserParser.PivotTableSourceContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.aggopPivot"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterAggopPivot([NotNull] irdbParserParser.AggopPivotContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.aggopPivot"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitAggopPivot([NotNull] irdbParserParser.AggopPivotContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableName"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableName([NotNull] irdbParserParser.TableNameContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableName"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableName([NotNull] irdbParserParser.TableNameContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.joinedTable"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterJoinedTable([NotNull] irdbParserParser.JoinedTableContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.joinedTable"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitJoinedTable([NotNull] irdbParserParser.JoinedTableContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSearchCondition"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableSearchCondition([NotNull] irdbParserParser.TableSearchConditionContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableSearchCondition([NotNull] irdbParserParser.TableSearchConditionContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSearchCondition2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableSearchCondition2([NotNull] irdbParserParser.TableSearchCondition2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableSearchCondition2([NotNull] irdbParserParser.TableSearchCondition2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSearchCondition3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableSearchCondition3([NotNull] irdbParserParser.TableSearchCondition3Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition3"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableSearchCondition3([NotNull] irdbParserParser.TableSearchCondition3Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.joinField"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterJoinField([NotNull] irdbParserParser.JoinFieldContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.joinField"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitJoinField([NotNull] irdbParserParser.JoinFieldContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.joinField2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterJoinField2([NotNull] irdbParserParser.JoinField2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.joinField2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitJoinField2([NotNull] irdbParserParser.JoinField2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.dbfield2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterDbfield2([NotNull] irdbParserParser.Dbfield2Context context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.dbfield2"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitDbfield2([NotNull] irdbParserParser.Dbfield2Context context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.tableLabel"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTableLabel([NotNull] irdbParserParser.TableLabelContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.tableLabel"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTableLabel([NotNull] irdbParserParser.TableLabelContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.labelTr"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterLabelTr([NotNull] irdbParserParser.LabelTrContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.labelTr"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitLabelTr([NotNull] irdbParserParser.LabelTrContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.labelHash"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterLabelHash([NotNull] irdbParserParser.LabelHashContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.labelHash"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitLabelHash([NotNull] irdbParserParser.LabelHashContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.label"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterLabel([NotNull] irdbParserParser.LabelContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.label"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitLabel([NotNull] irdbParserParser.LabelContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.impDatatype"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterImpDatatype([NotNull] irdbParserParser.ImpDatatypeContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.impDatatype"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitImpDatatype([NotNull] irdbParserParser.ImpDatatypeContext context);
  	/// <summary>
  	/// Enter a parse tree produced by <see cref="irdbParserParser.timeRange"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void EnterTimeRange([NotNull] irdbParserParser.TimeRangeContext context);
  	/// <summary>
  	/// Exit a parse tree produced by <see cref="irdbParserParser.timeRange"/>.
  	/// </summary>
  	/// <param name="context">The parse tree.</param>
  	void ExitTimeRange([NotNull] irdbParserParser.TimeRangeContext context);
  }
} // namespace irdb
