using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

namespace irdb.import {
using System.CodeDom.Compiler;

/// <summary>
/// This class provides an empty implementation of <see cref="Iirdbimport4Listener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCodeAttribute("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class irdbimport4BaseListener : Iirdbimport4Listener {
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.parseProgram"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParseProgram([NotNull] irdbimport4Parser.ParseProgramContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.parseProgram"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParseProgram([NotNull] irdbimport4Parser.ParseProgramContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterStatement([NotNull] irdbimport4Parser.StatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.statement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitStatement([NotNull] irdbimport4Parser.StatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIfStatement([NotNull] irdbimport4Parser.IfStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.ifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIfStatement([NotNull] irdbimport4Parser.IfStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.assertStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAssertStatement([NotNull] irdbimport4Parser.AssertStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.assertStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAssertStatement([NotNull] irdbimport4Parser.AssertStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.tryStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTryStatement([NotNull] irdbimport4Parser.TryStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.tryStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTryStatement([NotNull] irdbimport4Parser.TryStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.whileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhileStatement([NotNull] irdbimport4Parser.WhileStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.whileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhileStatement([NotNull] irdbimport4Parser.WhileStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.forStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForStatement([NotNull] irdbimport4Parser.ForStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.forStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForStatement([NotNull] irdbimport4Parser.ForStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.parallelStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterParallelStatement([NotNull] irdbimport4Parser.ParallelStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.parallelStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitParallelStatement([NotNull] irdbimport4Parser.ParallelStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.datasourceStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDatasourceStatement([NotNull] irdbimport4Parser.DatasourceStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.datasourceStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDatasourceStatement([NotNull] irdbimport4Parser.DatasourceStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.closeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCloseStatement([NotNull] irdbimport4Parser.CloseStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.closeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCloseStatement([NotNull] irdbimport4Parser.CloseStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.breakpointStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBreakpointStatement([NotNull] irdbimport4Parser.BreakpointStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.breakpointStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBreakpointStatement([NotNull] irdbimport4Parser.BreakpointStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.exportStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExportStatement([NotNull] irdbimport4Parser.ExportStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.exportStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExportStatement([NotNull] irdbimport4Parser.ExportStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.importStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImportStatement([NotNull] irdbimport4Parser.ImportStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.importStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImportStatement([NotNull] irdbimport4Parser.ImportStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.importStep"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImportStep([NotNull] irdbimport4Parser.ImportStepContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.importStep"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImportStep([NotNull] irdbimport4Parser.ImportStepContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.saveStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSaveStatement([NotNull] irdbimport4Parser.SaveStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.saveStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSaveStatement([NotNull] irdbimport4Parser.SaveStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.flushStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFlushStatement([NotNull] irdbimport4Parser.FlushStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.flushStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFlushStatement([NotNull] irdbimport4Parser.FlushStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.debugStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDebugStatement([NotNull] irdbimport4Parser.DebugStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.debugStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDebugStatement([NotNull] irdbimport4Parser.DebugStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.noParallelStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNoParallelStatement([NotNull] irdbimport4Parser.NoParallelStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.noParallelStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNoParallelStatement([NotNull] irdbimport4Parser.NoParallelStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.timingsStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTimingsStatement([NotNull] irdbimport4Parser.TimingsStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.timingsStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTimingsStatement([NotNull] irdbimport4Parser.TimingsStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.dropStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDropStatement([NotNull] irdbimport4Parser.DropStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.dropStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDropStatement([NotNull] irdbimport4Parser.DropStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.allowStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAllowStatement([NotNull] irdbimport4Parser.AllowStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.allowStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAllowStatement([NotNull] irdbimport4Parser.AllowStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.renameStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRenameStatement([NotNull] irdbimport4Parser.RenameStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.renameStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRenameStatement([NotNull] irdbimport4Parser.RenameStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.addConstantColumnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddConstantColumnStatement([NotNull] irdbimport4Parser.AddConstantColumnStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.addConstantColumnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddConstantColumnStatement([NotNull] irdbimport4Parser.AddConstantColumnStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.alterTableAddColumnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAlterTableAddColumnStatement([NotNull] irdbimport4Parser.AlterTableAddColumnStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.alterTableAddColumnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAlterTableAddColumnStatement([NotNull] irdbimport4Parser.AlterTableAddColumnStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.alterTableAddColumnsStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAlterTableAddColumnsStatement([NotNull] irdbimport4Parser.AlterTableAddColumnsStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.alterTableAddColumnsStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAlterTableAddColumnsStatement([NotNull] irdbimport4Parser.AlterTableAddColumnsStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.alterTableRemoveColumnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAlterTableRemoveColumnStatement([NotNull] irdbimport4Parser.AlterTableRemoveColumnStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.alterTableRemoveColumnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAlterTableRemoveColumnStatement([NotNull] irdbimport4Parser.AlterTableRemoveColumnStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.slurpStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSlurpStatement([NotNull] irdbimport4Parser.SlurpStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.slurpStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSlurpStatement([NotNull] irdbimport4Parser.SlurpStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.sqlStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSqlStatement([NotNull] irdbimport4Parser.SqlStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.sqlStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSqlStatement([NotNull] irdbimport4Parser.SqlStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.sqlFileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSqlFileStatement([NotNull] irdbimport4Parser.SqlFileStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.sqlFileStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSqlFileStatement([NotNull] irdbimport4Parser.SqlFileStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.exitStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExitStatement([NotNull] irdbimport4Parser.ExitStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.exitStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExitStatement([NotNull] irdbimport4Parser.ExitStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.printStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPrintStatement([NotNull] irdbimport4Parser.PrintStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.printStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPrintStatement([NotNull] irdbimport4Parser.PrintStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.customioStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCustomioStatement([NotNull] irdbimport4Parser.CustomioStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.customioStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCustomioStatement([NotNull] irdbimport4Parser.CustomioStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.cmdExecStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCmdExecStatement([NotNull] irdbimport4Parser.CmdExecStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.cmdExecStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCmdExecStatement([NotNull] irdbimport4Parser.CmdExecStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.saveTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSaveTableStatement([NotNull] irdbimport4Parser.SaveTableStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.saveTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSaveTableStatement([NotNull] irdbimport4Parser.SaveTableStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.scriptExecStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterScriptExecStatement([NotNull] irdbimport4Parser.ScriptExecStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.scriptExecStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitScriptExecStatement([NotNull] irdbimport4Parser.ScriptExecStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.movenextStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMovenextStatement([NotNull] irdbimport4Parser.MovenextStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.movenextStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMovenextStatement([NotNull] irdbimport4Parser.MovenextStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.movefirstStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMovefirstStatement([NotNull] irdbimport4Parser.MovefirstStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.movefirstStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMovefirstStatement([NotNull] irdbimport4Parser.MovefirstStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.buffer2dStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBuffer2dStatement([NotNull] irdbimport4Parser.Buffer2dStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.buffer2dStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBuffer2dStatement([NotNull] irdbimport4Parser.Buffer2dStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.importTimeoutStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImportTimeoutStatement([NotNull] irdbimport4Parser.ImportTimeoutStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.importTimeoutStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImportTimeoutStatement([NotNull] irdbimport4Parser.ImportTimeoutStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.exportTimeoutStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExportTimeoutStatement([NotNull] irdbimport4Parser.ExportTimeoutStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.exportTimeoutStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExportTimeoutStatement([NotNull] irdbimport4Parser.ExportTimeoutStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.sleepStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSleepStatement([NotNull] irdbimport4Parser.SleepStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.sleepStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSleepStatement([NotNull] irdbimport4Parser.SleepStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.forceGCStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterForceGCStatement([NotNull] irdbimport4Parser.ForceGCStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.forceGCStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitForceGCStatement([NotNull] irdbimport4Parser.ForceGCStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.loadAssemblyStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLoadAssemblyStatement([NotNull] irdbimport4Parser.LoadAssemblyStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.loadAssemblyStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLoadAssemblyStatement([NotNull] irdbimport4Parser.LoadAssemblyStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.insertStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInsertStatement([NotNull] irdbimport4Parser.InsertStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.insertStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInsertStatement([NotNull] irdbimport4Parser.InsertStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.createTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateTableStatement([NotNull] irdbimport4Parser.CreateTableStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.createTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateTableStatement([NotNull] irdbimport4Parser.CreateTableStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.reorderTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReorderTableStatement([NotNull] irdbimport4Parser.ReorderTableStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.reorderTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReorderTableStatement([NotNull] irdbimport4Parser.ReorderTableStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.createDynamicTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateDynamicTableStatement([NotNull] irdbimport4Parser.CreateDynamicTableStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.createDynamicTableStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateDynamicTableStatement([NotNull] irdbimport4Parser.CreateDynamicTableStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterReturnStatement([NotNull] irdbimport4Parser.ReturnStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.returnStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitReturnStatement([NotNull] irdbimport4Parser.ReturnStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.columnizeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterColumnizeStatement([NotNull] irdbimport4Parser.ColumnizeStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.columnizeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitColumnizeStatement([NotNull] irdbimport4Parser.ColumnizeStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.decolumnizeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecolumnizeStatement([NotNull] irdbimport4Parser.DecolumnizeStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.decolumnizeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecolumnizeStatement([NotNull] irdbimport4Parser.DecolumnizeStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.createTableDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateTableDatatype([NotNull] irdbimport4Parser.CreateTableDatatypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.createTableDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateTableDatatype([NotNull] irdbimport4Parser.CreateTableDatatypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.maxCpusStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMaxCpusStatement([NotNull] irdbimport4Parser.MaxCpusStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.maxCpusStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMaxCpusStatement([NotNull] irdbimport4Parser.MaxCpusStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetStatement([NotNull] irdbimport4Parser.SetStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetStatement([NotNull] irdbimport4Parser.SetStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setCultureStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetCultureStatement([NotNull] irdbimport4Parser.SetCultureStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setCultureStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetCultureStatement([NotNull] irdbimport4Parser.SetCultureStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setDebugImportStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetDebugImportStatement([NotNull] irdbimport4Parser.SetDebugImportStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setDebugImportStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetDebugImportStatement([NotNull] irdbimport4Parser.SetDebugImportStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setCollationStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetCollationStatement([NotNull] irdbimport4Parser.SetCollationStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setCollationStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetCollationStatement([NotNull] irdbimport4Parser.SetCollationStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setPDS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetPDS([NotNull] irdbimport4Parser.SetPDSContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setPDS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetPDS([NotNull] irdbimport4Parser.SetPDSContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setBitpack"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetBitpack([NotNull] irdbimport4Parser.SetBitpackContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setBitpack"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetBitpack([NotNull] irdbimport4Parser.SetBitpackContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setColumnSanityChecks"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetColumnSanityChecks([NotNull] irdbimport4Parser.SetColumnSanityChecksContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setColumnSanityChecks"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetColumnSanityChecks([NotNull] irdbimport4Parser.SetColumnSanityChecksContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setConcurrentStreamsStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetConcurrentStreamsStatement([NotNull] irdbimport4Parser.SetConcurrentStreamsStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setConcurrentStreamsStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetConcurrentStreamsStatement([NotNull] irdbimport4Parser.SetConcurrentStreamsStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setMinSizeToLoadBeforeGCStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetMinSizeToLoadBeforeGCStatement([NotNull] irdbimport4Parser.SetMinSizeToLoadBeforeGCStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setMinSizeToLoadBeforeGCStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetMinSizeToLoadBeforeGCStatement([NotNull] irdbimport4Parser.SetMinSizeToLoadBeforeGCStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setDisableThreeValueLogicStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetDisableThreeValueLogicStatement([NotNull] irdbimport4Parser.SetDisableThreeValueLogicStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setDisableThreeValueLogicStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetDisableThreeValueLogicStatement([NotNull] irdbimport4Parser.SetDisableThreeValueLogicStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.setPUIS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSetPUIS([NotNull] irdbimport4Parser.SetPUISContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.setPUIS"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSetPUIS([NotNull] irdbimport4Parser.SetPUISContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.createClusteredIndex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCreateClusteredIndex([NotNull] irdbimport4Parser.CreateClusteredIndexContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.createClusteredIndex"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCreateClusteredIndex([NotNull] irdbimport4Parser.CreateClusteredIndexContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.declareStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDeclareStatement([NotNull] irdbimport4Parser.DeclareStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.declareStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDeclareStatement([NotNull] irdbimport4Parser.DeclareStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.impDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImpDatatype([NotNull] irdbimport4Parser.ImpDatatypeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.impDatatype"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImpDatatype([NotNull] irdbimport4Parser.ImpDatatypeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.executeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExecuteStatement([NotNull] irdbimport4Parser.ExecuteStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.executeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExecuteStatement([NotNull] irdbimport4Parser.ExecuteStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition([NotNull] irdbimport4Parser.SearchConditionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition([NotNull] irdbimport4Parser.SearchConditionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition1([NotNull] irdbimport4Parser.SearchCondition1Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition1([NotNull] irdbimport4Parser.SearchCondition1Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition2([NotNull] irdbimport4Parser.SearchCondition2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition2([NotNull] irdbimport4Parser.SearchCondition2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSearchCondition3([NotNull] irdbimport4Parser.SearchCondition3Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.searchCondition3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSearchCondition3([NotNull] irdbimport4Parser.SearchCondition3Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.expression_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression_list([NotNull] irdbimport4Parser.Expression_listContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.expression_list"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression_list([NotNull] irdbimport4Parser.Expression_listContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImpExpression([NotNull] irdbimport4Parser.ImpExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImpExpression([NotNull] irdbimport4Parser.ImpExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l0"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImpExpression_l0([NotNull] irdbimport4Parser.ImpExpression_l0Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l0"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImpExpression_l0([NotNull] irdbimport4Parser.ImpExpression_l0Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImpExpression_l1([NotNull] irdbimport4Parser.ImpExpression_l1Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImpExpression_l1([NotNull] irdbimport4Parser.ImpExpression_l1Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImpExpression_l2([NotNull] irdbimport4Parser.ImpExpression_l2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImpExpression_l2([NotNull] irdbimport4Parser.ImpExpression_l2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterImpExpression_l3([NotNull] irdbimport4Parser.ImpExpression_l3Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.impExpression_l3"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitImpExpression_l3([NotNull] irdbimport4Parser.ImpExpression_l3Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.subImpExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSubImpExpression([NotNull] irdbimport4Parser.SubImpExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.subImpExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSubImpExpression([NotNull] irdbimport4Parser.SubImpExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConstant([NotNull] irdbimport4Parser.ConstantContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConstant([NotNull] irdbimport4Parser.ConstantContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.predicate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPredicate([NotNull] irdbimport4Parser.PredicateContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.predicate"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPredicate([NotNull] irdbimport4Parser.PredicateContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.caseStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseStatement([NotNull] irdbimport4Parser.CaseStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.caseStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseStatement([NotNull] irdbimport4Parser.CaseStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.caseStatement1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseStatement1([NotNull] irdbimport4Parser.CaseStatement1Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.caseStatement1"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseStatement1([NotNull] irdbimport4Parser.CaseStatement1Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.caseStatement2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCaseStatement2([NotNull] irdbimport4Parser.CaseStatement2Context context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.caseStatement2"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCaseStatement2([NotNull] irdbimport4Parser.CaseStatement2Context context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.iifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterIifStatement([NotNull] irdbimport4Parser.IifStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.iifStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitIifStatement([NotNull] irdbimport4Parser.IifStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_1p([NotNull] irdbimport4Parser.FunctionOp_1pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_1p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_1p([NotNull] irdbimport4Parser.FunctionOp_1pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_2p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_2p([NotNull] irdbimport4Parser.FunctionOp_2pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_2p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_2p([NotNull] irdbimport4Parser.FunctionOp_2pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_3p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_3p([NotNull] irdbimport4Parser.FunctionOp_3pContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_3p"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_3p([NotNull] irdbimport4Parser.FunctionOp_3pContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_np"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionOp_np([NotNull] irdbimport4Parser.FunctionOp_npContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.functionOp_np"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionOp_np([NotNull] irdbimport4Parser.FunctionOp_npContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.comparisonOperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterComparisonOperator([NotNull] irdbimport4Parser.ComparisonOperatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.comparisonOperator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitComparisonOperator([NotNull] irdbimport4Parser.ComparisonOperatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId([NotNull] irdbimport4Parser.IdContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId([NotNull] irdbimport4Parser.IdContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see
	/// cref="irdbimport4Parser.textlen"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTextlen([NotNull] irdbimport4Parser.TextlenContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see
	/// cref="irdbimport4Parser.textlen"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTextlen([NotNull] irdbimport4Parser.TextlenContext context) { }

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
} // namespace irdb.import
