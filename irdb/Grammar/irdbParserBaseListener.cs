using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

namespace irdb;

/// <summary>
/// This class provides an empty implementation of <see cref="IirdbParserListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class irdbParserBaseListener : IirdbParserListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParseProgram([NotNull] irdbParserParser.ParseProgramContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParseProgram([NotNull] irdbParserParser.ParseProgramContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParseProgram2([NotNull] irdbParserParser.ParseProgram2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParseProgram2([NotNull] irdbParserParser.ParseProgram2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram3w"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParseProgram3w([NotNull] irdbParserParser.ParseProgram3wContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram3w"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParseProgram3w([NotNull] irdbParserParser.ParseProgram3wContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.parseProgram3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParseProgram3([NotNull] irdbParserParser.ParseProgram3Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.parseProgram3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParseProgram3([NotNull] irdbParserParser.ParseProgram3Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.select"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelect([NotNull] irdbParserParser.SelectContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.select"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelect([NotNull] irdbParserParser.SelectContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.setQueryLog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetQueryLog([NotNull] irdbParserParser.SetQueryLogContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.setQueryLog"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetQueryLog([NotNull] irdbParserParser.SetQueryLogContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.setCalendarWeekRule"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetCalendarWeekRule([NotNull] irdbParserParser.SetCalendarWeekRuleContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.setCalendarWeekRule"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetCalendarWeekRule([NotNull] irdbParserParser.SetCalendarWeekRuleContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.setQueryLimit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetQueryLimit([NotNull] irdbParserParser.SetQueryLimitContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.setQueryLimit"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetQueryLimit([NotNull] irdbParserParser.SetQueryLimitContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.withStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWithStatement([NotNull] irdbParserParser.WithStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.withStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWithStatement([NotNull] irdbParserParser.WithStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.withStatement2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWithStatement2([NotNull] irdbParserParser.WithStatement2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.withStatement2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWithStatement2([NotNull] irdbParserParser.WithStatement2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.selectStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSelectStatement([NotNull] irdbParserParser.SelectStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.selectStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSelectStatement([NotNull] irdbParserParser.SelectStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.dropTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDropTableStatement([NotNull] irdbParserParser.DropTableStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.dropTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDropTableStatement([NotNull] irdbParserParser.DropTableStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.dropProcedureStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDropProcedureStatement([NotNull] irdbParserParser.DropProcedureStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.dropProcedureStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDropProcedureStatement([NotNull] irdbParserParser.DropProcedureStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.dropFunctionStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDropFunctionStatement([NotNull] irdbParserParser.DropFunctionStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.dropFunctionStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDropFunctionStatement([NotNull] irdbParserParser.DropFunctionStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.dropViewStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDropViewStatement([NotNull] irdbParserParser.DropViewStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.dropViewStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDropViewStatement([NotNull] irdbParserParser.DropViewStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.alterTableSetVolatileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAlterTableSetVolatileStatement([NotNull] irdbParserParser.AlterTableSetVolatileStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.alterTableSetVolatileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAlterTableSetVolatileStatement([NotNull] irdbParserParser.AlterTableSetVolatileStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.deletequery"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDeletequery([NotNull] irdbParserParser.DeletequeryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.deletequery"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDeletequery([NotNull] irdbParserParser.DeletequeryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.updateQuery"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUpdateQuery([NotNull] irdbParserParser.UpdateQueryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.updateQuery"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUpdateQuery([NotNull] irdbParserParser.UpdateQueryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.declareStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDeclareStatement([NotNull] irdbParserParser.DeclareStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.declareStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDeclareStatement([NotNull] irdbParserParser.DeclareStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.setStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetStatement([NotNull] irdbParserParser.SetStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.setStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetStatement([NotNull] irdbParserParser.SetStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReturnStatement([NotNull] irdbParserParser.ReturnStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReturnStatement([NotNull] irdbParserParser.ReturnStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.printStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrintStatement([NotNull] irdbParserParser.PrintStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.printStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrintStatement([NotNull] irdbParserParser.PrintStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.breakpointStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBreakpointStatement([NotNull] irdbParserParser.BreakpointStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.breakpointStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBreakpointStatement([NotNull] irdbParserParser.BreakpointStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createProcedure"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateProcedure([NotNull] irdbParserParser.CreateProcedureContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createProcedure"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateProcedure([NotNull] irdbParserParser.CreateProcedureContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createProcedure2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateProcedure2([NotNull] irdbParserParser.CreateProcedure2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createProcedure2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateProcedure2([NotNull] irdbParserParser.CreateProcedure2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createFunction"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateFunction([NotNull] irdbParserParser.CreateFunctionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createFunction"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateFunction([NotNull] irdbParserParser.CreateFunctionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createFunction2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateFunction2([NotNull] irdbParserParser.CreateFunction2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createFunction2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateFunction2([NotNull] irdbParserParser.CreateFunction2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createView"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateView([NotNull] irdbParserParser.CreateViewContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createView"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateView([NotNull] irdbParserParser.CreateViewContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createView2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateView2([NotNull] irdbParserParser.CreateView2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createView2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateView2([NotNull] irdbParserParser.CreateView2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.columnizeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterColumnizeStatement([NotNull] irdbParserParser.ColumnizeStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.columnizeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitColumnizeStatement([NotNull] irdbParserParser.ColumnizeStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createClusteredIndexStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateClusteredIndexStatement([NotNull] irdbParserParser.CreateClusteredIndexStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createClusteredIndexStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateClusteredIndexStatement([NotNull] irdbParserParser.CreateClusteredIndexStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateTableStatement([NotNull] irdbParserParser.CreateTableStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateTableStatement([NotNull] irdbParserParser.CreateTableStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.createTableDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateTableDatatype([NotNull] irdbParserParser.CreateTableDatatypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.createTableDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateTableDatatype([NotNull] irdbParserParser.CreateTableDatatypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.insertStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInsertStatement([NotNull] irdbParserParser.InsertStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.insertStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInsertStatement([NotNull] irdbParserParser.InsertStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.parseSPVars"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParseSPVars([NotNull] irdbParserParser.ParseSPVarsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.parseSPVars"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParseSPVars([NotNull] irdbParserParser.ParseSPVarsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfStatement([NotNull] irdbParserParser.IfStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfStatement([NotNull] irdbParserParser.IfStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tryCatchStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTryCatchStatement([NotNull] irdbParserParser.TryCatchStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tryCatchStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTryCatchStatement([NotNull] irdbParserParser.TryCatchStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.whileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhileStatement([NotNull] irdbParserParser.WhileStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.whileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhileStatement([NotNull] irdbParserParser.WhileStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.execStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExecStatement([NotNull] irdbParserParser.ExecStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.execStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExecStatement([NotNull] irdbParserParser.ExecStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.execDynamicStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExecDynamicStatement([NotNull] irdbParserParser.ExecDynamicStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.execDynamicStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExecDynamicStatement([NotNull] irdbParserParser.ExecDynamicStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.mainquery"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMainquery([NotNull] irdbParserParser.MainqueryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.mainquery"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMainquery([NotNull] irdbParserParser.MainqueryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.whereclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhereclause([NotNull] irdbParserParser.WhereclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.whereclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhereclause([NotNull] irdbParserParser.WhereclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.havingclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterHavingclause([NotNull] irdbParserParser.HavingclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.havingclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitHavingclause([NotNull] irdbParserParser.HavingclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.groupclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroupclause([NotNull] irdbParserParser.GroupclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.groupclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroupclause([NotNull] irdbParserParser.GroupclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.groupbyfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroupbyfield([NotNull] irdbParserParser.GroupbyfieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.groupbyfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroupbyfield([NotNull] irdbParserParser.GroupbyfieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.groupingsetLists"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroupingsetLists([NotNull] irdbParserParser.GroupingsetListsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.groupingsetLists"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroupingsetLists([NotNull] irdbParserParser.GroupingsetListsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.groupingsetList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGroupingsetList([NotNull] irdbParserParser.GroupingsetListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.groupingsetList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGroupingsetList([NotNull] irdbParserParser.GroupingsetListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.limitclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLimitclause([NotNull] irdbParserParser.LimitclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.limitclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLimitclause([NotNull] irdbParserParser.LimitclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.topclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTopclause([NotNull] irdbParserParser.TopclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.topclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTopclause([NotNull] irdbParserParser.TopclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.orderclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrderclause([NotNull] irdbParserParser.OrderclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.orderclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrderclause([NotNull] irdbParserParser.OrderclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.orderbyfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOrderbyfield([NotNull] irdbParserParser.OrderbyfieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.orderbyfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOrderbyfield([NotNull] irdbParserParser.OrderbyfieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldclause([NotNull] irdbParserParser.FieldclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldclause([NotNull] irdbParserParser.FieldclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldSelect"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldSelect([NotNull] irdbParserParser.FieldSelectContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldSelect"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldSelect([NotNull] irdbParserParser.FieldSelectContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldclauseUpdate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldclauseUpdate([NotNull] irdbParserParser.FieldclauseUpdateContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldclauseUpdate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldclauseUpdate([NotNull] irdbParserParser.FieldclauseUpdateContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.fieldUpdate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFieldUpdate([NotNull] irdbParserParser.FieldUpdateContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.fieldUpdate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFieldUpdate([NotNull] irdbParserParser.FieldUpdateContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.field"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterField([NotNull] irdbParserParser.FieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.field"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitField([NotNull] irdbParserParser.FieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.field2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterField2([NotNull] irdbParserParser.Field2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.field2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitField2([NotNull] irdbParserParser.Field2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.aggExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAggExpression([NotNull] irdbParserParser.AggExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.aggExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAggExpression([NotNull] irdbParserParser.AggExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression([NotNull] irdbParserParser.ExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression([NotNull] irdbParserParser.ExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.caseStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseStatement([NotNull] irdbParserParser.CaseStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.caseStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseStatement([NotNull] irdbParserParser.CaseStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.caseStatement1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseStatement1([NotNull] irdbParserParser.CaseStatement1Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.caseStatement1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseStatement1([NotNull] irdbParserParser.CaseStatement1Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.caseStatement2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseStatement2([NotNull] irdbParserParser.CaseStatement2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.caseStatement2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseStatement2([NotNull] irdbParserParser.CaseStatement2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.coalesceStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCoalesceStatement([NotNull] irdbParserParser.CoalesceStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.coalesceStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCoalesceStatement([NotNull] irdbParserParser.CoalesceStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.iifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIifStatement([NotNull] irdbParserParser.IifStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.iifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIifStatement([NotNull] irdbParserParser.IifStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.isnullStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIsnullStatement([NotNull] irdbParserParser.IsnullStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.isnullStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIsnullStatement([NotNull] irdbParserParser.IsnullStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l0"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_l0([NotNull] irdbParserParser.Expression_l0Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l0"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_l0([NotNull] irdbParserParser.Expression_l0Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_l1([NotNull] irdbParserParser.Expression_l1Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_l1([NotNull] irdbParserParser.Expression_l1Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_l2([NotNull] irdbParserParser.Expression_l2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_l2([NotNull] irdbParserParser.Expression_l2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_l3([NotNull] irdbParserParser.Expression_l3Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_l3([NotNull] irdbParserParser.Expression_l3Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l4"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_l4([NotNull] irdbParserParser.Expression_l4Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l4"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_l4([NotNull] irdbParserParser.Expression_l4Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_l5"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_l5([NotNull] irdbParserParser.Expression_l5Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_l5"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_l5([NotNull] irdbParserParser.Expression_l5Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.subexpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSubexpression([NotNull] irdbParserParser.SubexpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.subexpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSubexpression([NotNull] irdbParserParser.SubexpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.aggOp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAggOp([NotNull] irdbParserParser.AggOpContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.aggOp"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAggOp([NotNull] irdbParserParser.AggOpContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.aggOpList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAggOpList([NotNull] irdbParserParser.AggOpListContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.aggOpList"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAggOpList([NotNull] irdbParserParser.AggOpListContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.func1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunc1p([NotNull] irdbParserParser.Func1pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.func1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunc1p([NotNull] irdbParserParser.Func1pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.timeRangeCombined"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTimeRangeCombined([NotNull] irdbParserParser.TimeRangeCombinedContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.timeRangeCombined"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTimeRangeCombined([NotNull] irdbParserParser.TimeRangeCombinedContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.convert_2p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConvert_2p([NotNull] irdbParserParser.Convert_2pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.convert_2p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConvert_2p([NotNull] irdbParserParser.Convert_2pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.convert_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConvert_1p([NotNull] irdbParserParser.Convert_1pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.convert_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConvert_1p([NotNull] irdbParserParser.Convert_1pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.safeconvert_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSafeconvert_1p([NotNull] irdbParserParser.Safeconvert_1pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.safeconvert_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSafeconvert_1p([NotNull] irdbParserParser.Safeconvert_1pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.textlen"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTextlen([NotNull] irdbParserParser.TextlenContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.textlen"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTextlen([NotNull] irdbParserParser.TextlenContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.decimallen"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecimallen([NotNull] irdbParserParser.DecimallenContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.decimallen"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecimallen([NotNull] irdbParserParser.DecimallenContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_1p([NotNull] irdbParserParser.FunctionOp_1pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_1p([NotNull] irdbParserParser.FunctionOp_1pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_2p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_2p([NotNull] irdbParserParser.FunctionOp_2pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_2p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_2p([NotNull] irdbParserParser.FunctionOp_2pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_3p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_3p([NotNull] irdbParserParser.FunctionOp_3pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_3p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_3p([NotNull] irdbParserParser.FunctionOp_3pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.functionOp_np"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_np([NotNull] irdbParserParser.FunctionOp_npContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.functionOp_np"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_np([NotNull] irdbParserParser.FunctionOp_npContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.dbfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDbfield([NotNull] irdbParserParser.DbfieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.dbfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDbfield([NotNull] irdbParserParser.DbfieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConstant([NotNull] irdbParserParser.ConstantContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConstant([NotNull] irdbParserParser.ConstantContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.asciiStringLiteral2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAsciiStringLiteral2([NotNull] irdbParserParser.AsciiStringLiteral2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.asciiStringLiteral2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAsciiStringLiteral2([NotNull] irdbParserParser.AsciiStringLiteral2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.constant_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConstant_list([NotNull] irdbParserParser.Constant_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.constant_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConstant_list([NotNull] irdbParserParser.Constant_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.expression_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_list([NotNull] irdbParserParser.Expression_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.expression_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_list([NotNull] irdbParserParser.Expression_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition([NotNull] irdbParserParser.SearchConditionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition([NotNull] irdbParserParser.SearchConditionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition1([NotNull] irdbParserParser.SearchCondition1Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition1([NotNull] irdbParserParser.SearchCondition1Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition2([NotNull] irdbParserParser.SearchCondition2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition2([NotNull] irdbParserParser.SearchCondition2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.searchCondition3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition3([NotNull] irdbParserParser.SearchCondition3Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.searchCondition3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition3([NotNull] irdbParserParser.SearchCondition3Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.betweenPredicate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBetweenPredicate([NotNull] irdbParserParser.BetweenPredicateContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.betweenPredicate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBetweenPredicate([NotNull] irdbParserParser.BetweenPredicateContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.predicate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPredicate([NotNull] irdbParserParser.PredicateContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.predicate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPredicate([NotNull] irdbParserParser.PredicateContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.overClause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOverClause([NotNull] irdbParserParser.OverClauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.overClause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOverClause([NotNull] irdbParserParser.OverClauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.overRowsClause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOverRowsClause([NotNull] irdbParserParser.OverRowsClauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.overRowsClause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOverRowsClause([NotNull] irdbParserParser.OverRowsClauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPartitionclause([NotNull] irdbParserParser.PartitionclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPartitionclause([NotNull] irdbParserParser.PartitionclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPartitionfield([NotNull] irdbParserParser.PartitionfieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPartitionfield([NotNull] irdbParserParser.PartitionfieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionwithoutclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPartitionwithoutclause([NotNull] irdbParserParser.PartitionwithoutclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionwithoutclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPartitionwithoutclause([NotNull] irdbParserParser.PartitionwithoutclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.partitionwithoutfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPartitionwithoutfield([NotNull] irdbParserParser.PartitionwithoutfieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.partitionwithoutfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPartitionwithoutfield([NotNull] irdbParserParser.PartitionwithoutfieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.overorderclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOverorderclause([NotNull] irdbParserParser.OverorderclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.overorderclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOverorderclause([NotNull] irdbParserParser.OverorderclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.overorderbyfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterOverorderbyfield([NotNull] irdbParserParser.OverorderbyfieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.overorderbyfield"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitOverorderbyfield([NotNull] irdbParserParser.OverorderbyfieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.comparisonOperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterComparisonOperator([NotNull] irdbParserParser.ComparisonOperatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.comparisonOperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitComparisonOperator([NotNull] irdbParserParser.ComparisonOperatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableclause([NotNull] irdbParserParser.TableclauseContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableclause"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableclause([NotNull] irdbParserParser.TableclauseContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableclause_curly"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableclause_curly([NotNull] irdbParserParser.Tableclause_curlyContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableclause_curly"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableclause_curly([NotNull] irdbParserParser.Tableclause_curlyContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableclause2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableclause2([NotNull] irdbParserParser.Tableclause2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableclause2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableclause2([NotNull] irdbParserParser.Tableclause2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSource"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableSource([NotNull] irdbParserParser.TableSourceContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSource"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableSource([NotNull] irdbParserParser.TableSourceContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.pivotTableSource"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPivotTableSource([NotNull] irdbParserParser.PivotTableSourceContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.pivotTableSource"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPivotTableSource([NotNull] irdbParserParser.PivotTableSourceContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.aggopPivot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAggopPivot([NotNull] irdbParserParser.AggopPivotContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.aggopPivot"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAggopPivot([NotNull] irdbParserParser.AggopPivotContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableName"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableName([NotNull] irdbParserParser.TableNameContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableName"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableName([NotNull] irdbParserParser.TableNameContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.joinedTable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterJoinedTable([NotNull] irdbParserParser.JoinedTableContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.joinedTable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitJoinedTable([NotNull] irdbParserParser.JoinedTableContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSearchCondition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableSearchCondition([NotNull] irdbParserParser.TableSearchConditionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableSearchCondition([NotNull] irdbParserParser.TableSearchConditionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSearchCondition2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableSearchCondition2([NotNull] irdbParserParser.TableSearchCondition2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableSearchCondition2([NotNull] irdbParserParser.TableSearchCondition2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableSearchCondition3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableSearchCondition3([NotNull] irdbParserParser.TableSearchCondition3Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableSearchCondition3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableSearchCondition3([NotNull] irdbParserParser.TableSearchCondition3Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.joinField"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterJoinField([NotNull] irdbParserParser.JoinFieldContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.joinField"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitJoinField([NotNull] irdbParserParser.JoinFieldContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.joinField2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterJoinField2([NotNull] irdbParserParser.JoinField2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.joinField2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitJoinField2([NotNull] irdbParserParser.JoinField2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.dbfield2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDbfield2([NotNull] irdbParserParser.Dbfield2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.dbfield2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDbfield2([NotNull] irdbParserParser.Dbfield2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.tableLabel"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTableLabel([NotNull] irdbParserParser.TableLabelContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.tableLabel"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTableLabel([NotNull] irdbParserParser.TableLabelContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.labelTr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLabelTr([NotNull] irdbParserParser.LabelTrContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.labelTr"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLabelTr([NotNull] irdbParserParser.LabelTrContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.labelHash"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLabelHash([NotNull] irdbParserParser.LabelHashContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.labelHash"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLabelHash([NotNull] irdbParserParser.LabelHashContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.label"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLabel([NotNull] irdbParserParser.LabelContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.label"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLabel([NotNull] irdbParserParser.LabelContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.impDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImpDatatype([NotNull] irdbParserParser.ImpDatatypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.impDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImpDatatype([NotNull] irdbParserParser.ImpDatatypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="irdbParserParser.timeRange"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTimeRange([NotNull] irdbParserParser.TimeRangeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="irdbParserParser.timeRange"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTimeRange([NotNull] irdbParserParser.TimeRangeContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
