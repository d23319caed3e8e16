namespace irdb {

using System;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="irdbParserParser"/>.
/// </summary>
/// <typeparam name="Result">
/// The return type of the visit operation. Use <see cref="object"/> for
/// operations with no return type.
/// </typeparam>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface IirdbParserVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.parseProgram"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParseProgram([NotNull] irdbParserParser.ParseProgramContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.parseProgram2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParseProgram2([NotNull] irdbParserParser.ParseProgram2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.parseProgram3w"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParseProgram3w([NotNull] irdbParserParser.ParseProgram3wContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.parseProgram3"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParseProgram3([NotNull] irdbParserParser.ParseProgram3Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.select"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSelect([NotNull] irdbParserParser.SelectContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.setQueryLog"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetQueryLog([NotNull] irdbParserParser.SetQueryLogContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.setCalendarWeekRule"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetCalendarWeekRule([NotNull] irdbParserParser.SetCalendarWeekRuleContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.setQueryLimit"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetQueryLimit([NotNull] irdbParserParser.SetQueryLimitContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.withStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWithStatement([NotNull] irdbParserParser.WithStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.withStatement2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWithStatement2([NotNull] irdbParserParser.WithStatement2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.selectStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSelectStatement([NotNull] irdbParserParser.SelectStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.dropTableStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDropTableStatement([NotNull] irdbParserParser.DropTableStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.dropProcedureStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDropProcedureStatement([NotNull] irdbParserParser.DropProcedureStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.dropFunctionStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDropFunctionStatement([NotNull] irdbParserParser.DropFunctionStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.dropViewStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDropViewStatement([NotNull] irdbParserParser.DropViewStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.alterTableSetVolatileStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAlterTableSetVolatileStatement([NotNull] irdbParserParser.AlterTableSetVolatileStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.deletequery"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDeletequery([NotNull] irdbParserParser.DeletequeryContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.updateQuery"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitUpdateQuery([NotNull] irdbParserParser.UpdateQueryContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.declareStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDeclareStatement([NotNull] irdbParserParser.DeclareStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.setStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSetStatement([NotNull] irdbParserParser.SetStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.returnStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitReturnStatement([NotNull] irdbParserParser.ReturnStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.printStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPrintStatement([NotNull] irdbParserParser.PrintStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.breakpointStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBreakpointStatement([NotNull] irdbParserParser.BreakpointStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createProcedure"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateProcedure([NotNull] irdbParserParser.CreateProcedureContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createProcedure2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateProcedure2([NotNull] irdbParserParser.CreateProcedure2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createFunction"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateFunction([NotNull] irdbParserParser.CreateFunctionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createFunction2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateFunction2([NotNull] irdbParserParser.CreateFunction2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createView"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateView([NotNull] irdbParserParser.CreateViewContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createView2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateView2([NotNull] irdbParserParser.CreateView2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.columnizeStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitColumnizeStatement([NotNull] irdbParserParser.ColumnizeStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createClusteredIndexStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateClusteredIndexStatement([NotNull] irdbParserParser.CreateClusteredIndexStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createTableStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateTableStatement([NotNull] irdbParserParser.CreateTableStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.createTableDatatype"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCreateTableDatatype([NotNull] irdbParserParser.CreateTableDatatypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.insertStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitInsertStatement([NotNull] irdbParserParser.InsertStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.parseSPVars"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitParseSPVars([NotNull] irdbParserParser.ParseSPVarsContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.ifStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIfStatement([NotNull] irdbParserParser.IfStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tryCatchStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTryCatchStatement([NotNull] irdbParserParser.TryCatchStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.whileStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWhileStatement([NotNull] irdbParserParser.WhileStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.execStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExecStatement([NotNull] irdbParserParser.ExecStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.execDynamicStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExecDynamicStatement([NotNull] irdbParserParser.ExecDynamicStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.mainquery"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitMainquery([NotNull] irdbParserParser.MainqueryContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.whereclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitWhereclause([NotNull] irdbParserParser.WhereclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.havingclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitHavingclause([NotNull] irdbParserParser.HavingclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.groupclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGroupclause([NotNull] irdbParserParser.GroupclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.groupbyfield"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGroupbyfield([NotNull] irdbParserParser.GroupbyfieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.groupingsetLists"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGroupingsetLists([NotNull] irdbParserParser.GroupingsetListsContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.groupingsetList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitGroupingsetList([NotNull] irdbParserParser.GroupingsetListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.limitclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLimitclause([NotNull] irdbParserParser.LimitclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.topclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTopclause([NotNull] irdbParserParser.TopclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.orderclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOrderclause([NotNull] irdbParserParser.OrderclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.orderbyfield"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOrderbyfield([NotNull] irdbParserParser.OrderbyfieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.fieldclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldclause([NotNull] irdbParserParser.FieldclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.fieldSelect"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldSelect([NotNull] irdbParserParser.FieldSelectContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.fieldclauseUpdate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldclauseUpdate([NotNull] irdbParserParser.FieldclauseUpdateContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.fieldUpdate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFieldUpdate([NotNull] irdbParserParser.FieldUpdateContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.field"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitField([NotNull] irdbParserParser.FieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.field2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitField2([NotNull] irdbParserParser.Field2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.aggExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAggExpression([NotNull] irdbParserParser.AggExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression([NotNull] irdbParserParser.ExpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.caseStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCaseStatement([NotNull] irdbParserParser.CaseStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.caseStatement1"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCaseStatement1([NotNull] irdbParserParser.CaseStatement1Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.caseStatement2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCaseStatement2([NotNull] irdbParserParser.CaseStatement2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.coalesceStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitCoalesceStatement([NotNull] irdbParserParser.CoalesceStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.iifStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIifStatement([NotNull] irdbParserParser.IifStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.isnullStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitIsnullStatement([NotNull] irdbParserParser.IsnullStatementContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression_l0"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression_l0([NotNull] irdbParserParser.Expression_l0Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression_l1"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression_l1([NotNull] irdbParserParser.Expression_l1Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression_l2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression_l2([NotNull] irdbParserParser.Expression_l2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression_l3"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression_l3([NotNull] irdbParserParser.Expression_l3Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression_l4"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression_l4([NotNull] irdbParserParser.Expression_l4Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression_l5"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression_l5([NotNull] irdbParserParser.Expression_l5Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.subexpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSubexpression([NotNull] irdbParserParser.SubexpressionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.aggOp"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAggOp([NotNull] irdbParserParser.AggOpContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.aggOpList"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAggOpList([NotNull] irdbParserParser.AggOpListContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.func1p"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunc1p([NotNull] irdbParserParser.Func1pContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.timeRangeCombined"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTimeRangeCombined([NotNull] irdbParserParser.TimeRangeCombinedContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.convert_2p"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConvert_2p([NotNull] irdbParserParser.Convert_2pContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.convert_1p"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConvert_1p([NotNull] irdbParserParser.Convert_1pContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.safeconvert_1p"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSafeconvert_1p([NotNull] irdbParserParser.Safeconvert_1pContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.textlen"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTextlen([NotNull] irdbParserParser.TextlenContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.decimallen"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDecimallen([NotNull] irdbParserParser.DecimallenContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.functionOp_1p"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionOp_1p([NotNull] irdbParserParser.FunctionOp_1pContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.functionOp_2p"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionOp_2p([NotNull] irdbParserParser.FunctionOp_2pContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.functionOp_3p"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionOp_3p([NotNull] irdbParserParser.FunctionOp_3pContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.functionOp_np"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitFunctionOp_np([NotNull] irdbParserParser.FunctionOp_npContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.dbfield"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDbfield([NotNull] irdbParserParser.DbfieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.constant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConstant([NotNull] irdbParserParser.ConstantContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.asciiStringLiteral2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAsciiStringLiteral2([NotNull] irdbParserParser.AsciiStringLiteral2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.constant_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitConstant_list([NotNull] irdbParserParser.Constant_listContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.expression_list"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitExpression_list([NotNull] irdbParserParser.Expression_listContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.searchCondition"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSearchCondition([NotNull] irdbParserParser.SearchConditionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.searchCondition1"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSearchCondition1([NotNull] irdbParserParser.SearchCondition1Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.searchCondition2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSearchCondition2([NotNull] irdbParserParser.SearchCondition2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.searchCondition3"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitSearchCondition3([NotNull] irdbParserParser.SearchCondition3Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.betweenPredicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitBetweenPredicate([NotNull] irdbParserParser.BetweenPredicateContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.predicate"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPredicate([NotNull] irdbParserParser.PredicateContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.overClause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOverClause([NotNull] irdbParserParser.OverClauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.overRowsClause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOverRowsClause([NotNull] irdbParserParser.OverRowsClauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.partitionclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPartitionclause([NotNull] irdbParserParser.PartitionclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.partitionfield"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPartitionfield([NotNull] irdbParserParser.PartitionfieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.partitionwithoutclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPartitionwithoutclause([NotNull] irdbParserParser.PartitionwithoutclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.partitionwithoutfield"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPartitionwithoutfield([NotNull] irdbParserParser.PartitionwithoutfieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.overorderclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOverorderclause([NotNull] irdbParserParser.OverorderclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.overorderbyfield"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitOverorderbyfield([NotNull] irdbParserParser.OverorderbyfieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.comparisonOperator"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitComparisonOperator([NotNull] irdbParserParser.ComparisonOperatorContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableclause"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableclause([NotNull] irdbParserParser.TableclauseContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableclause_curly"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableclause_curly([NotNull] irdbParserParser.Tableclause_curlyContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableclause2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableclause2([NotNull] irdbParserParser.Tableclause2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableSource"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableSource([NotNull] irdbParserParser.TableSourceContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.pivotTableSource"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitPivotTableSource([NotNull] irdbParserParser.PivotTableSourceContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.aggopPivot"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitAggopPivot([NotNull] irdbParserParser.AggopPivotContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableName"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableName([NotNull] irdbParserParser.TableNameContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.joinedTable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitJoinedTable([NotNull] irdbParserParser.JoinedTableContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableSearchCondition([NotNull] irdbParserParser.TableSearchConditionContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableSearchCondition2([NotNull] irdbParserParser.TableSearchCondition2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition3"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableSearchCondition3([NotNull] irdbParserParser.TableSearchCondition3Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.joinField"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitJoinField([NotNull] irdbParserParser.JoinFieldContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.joinField2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitJoinField2([NotNull] irdbParserParser.JoinField2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.dbfield2"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitDbfield2([NotNull] irdbParserParser.Dbfield2Context context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.tableLabel"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTableLabel([NotNull] irdbParserParser.TableLabelContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.labelTr"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLabelTr([NotNull] irdbParserParser.LabelTrContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.labelHash"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLabelHash([NotNull] irdbParserParser.LabelHashContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.label"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitLabel([NotNull] irdbParserParser.LabelContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.impDatatype"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitImpDatatype([NotNull] irdbParserParser.ImpDatatypeContext context);
	/// <summary>
	/// Visit a parse tree produced by <see cref="irdbParserParser.timeRange"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	/// <return>The visitor result.</return>
	Result VisitTimeRange([NotNull] irdbParserParser.TimeRangeContext context);
}
} // namespace irdb
