using System;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

namespace irdb.import;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="irdbimport4Parser"/>.
/// </summary>
/// <typeparam name="Result">The return type of the visit operation.</typeparam>
[System.CodeDom.Compiler.GeneratedCodeAttribute("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public interface Iirdbimport4Visitor<Result> : IParseTreeVisitor<Result> {
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.parseProgram"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitParseProgram([NotNull] irdbimport4Parser.ParseProgramContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.statement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitStatement([NotNull] irdbimport4Parser.StatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.ifStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitIfStatement([NotNull] irdbimport4Parser.IfStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.assertStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitAssertStatement([NotNull] irdbimport4Parser.AssertStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.tryStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitTryStatement([NotNull] irdbimport4Parser.TryStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.whileStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitWhileStatement([NotNull] irdbimport4Parser.WhileStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.forStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitForStatement([NotNull] irdbimport4Parser.ForStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.parallelStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitParallelStatement([NotNull] irdbimport4Parser.ParallelStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.datasourceStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitDatasourceStatement([NotNull] irdbimport4Parser.DatasourceStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.closeStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCloseStatement([NotNull] irdbimport4Parser.CloseStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.breakpointStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitBreakpointStatement([NotNull] irdbimport4Parser.BreakpointStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.exportStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitExportStatement([NotNull] irdbimport4Parser.ExportStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.importStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImportStatement([NotNull] irdbimport4Parser.ImportStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.importStep"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImportStep([NotNull] irdbimport4Parser.ImportStepContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.saveStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSaveStatement([NotNull] irdbimport4Parser.SaveStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.flushStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitFlushStatement([NotNull] irdbimport4Parser.FlushStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.debugStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitDebugStatement([NotNull] irdbimport4Parser.DebugStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.noParallelStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitNoParallelStatement([NotNull] irdbimport4Parser.NoParallelStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.timingsStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitTimingsStatement([NotNull] irdbimport4Parser.TimingsStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.dropStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitDropStatement([NotNull] irdbimport4Parser.DropStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.allowStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitAllowStatement([NotNull] irdbimport4Parser.AllowStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.renameStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitRenameStatement([NotNull] irdbimport4Parser.RenameStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.addConstantColumnStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitAddConstantColumnStatement([NotNull] irdbimport4Parser.AddConstantColumnStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.alterTableAddColumnStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitAlterTableAddColumnStatement([NotNull] irdbimport4Parser.AlterTableAddColumnStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.alterTableAddColumnsStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitAlterTableAddColumnsStatement([NotNull] irdbimport4Parser.AlterTableAddColumnsStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.alterTableRemoveColumnStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitAlterTableRemoveColumnStatement([NotNull] irdbimport4Parser.AlterTableRemoveColumnStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.slurpStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSlurpStatement([NotNull] irdbimport4Parser.SlurpStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.sqlStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSqlStatement([NotNull] irdbimport4Parser.SqlStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.sqlFileStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSqlFileStatement([NotNull] irdbimport4Parser.SqlFileStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.exitStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitExitStatement([NotNull] irdbimport4Parser.ExitStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.printStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitPrintStatement([NotNull] irdbimport4Parser.PrintStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.customioStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCustomioStatement([NotNull] irdbimport4Parser.CustomioStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.cmdExecStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCmdExecStatement([NotNull] irdbimport4Parser.CmdExecStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.saveTableStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSaveTableStatement([NotNull] irdbimport4Parser.SaveTableStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.scriptExecStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitScriptExecStatement([NotNull] irdbimport4Parser.ScriptExecStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.movenextStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitMovenextStatement([NotNull] irdbimport4Parser.MovenextStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.movefirstStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitMovefirstStatement([NotNull] irdbimport4Parser.MovefirstStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.buffer2dStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitBuffer2dStatement([NotNull] irdbimport4Parser.Buffer2dStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.importTimeoutStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImportTimeoutStatement([NotNull] irdbimport4Parser.ImportTimeoutStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.exportTimeoutStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitExportTimeoutStatement([NotNull] irdbimport4Parser.ExportTimeoutStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.sleepStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSleepStatement([NotNull] irdbimport4Parser.SleepStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.forceGCStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitForceGCStatement([NotNull] irdbimport4Parser.ForceGCStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.loadAssemblyStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitLoadAssemblyStatement([NotNull] irdbimport4Parser.LoadAssemblyStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.insertStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitInsertStatement([NotNull] irdbimport4Parser.InsertStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.createTableStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCreateTableStatement([NotNull] irdbimport4Parser.CreateTableStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.reorderTableStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitReorderTableStatement([NotNull] irdbimport4Parser.ReorderTableStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.createDynamicTableStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCreateDynamicTableStatement([NotNull] irdbimport4Parser.CreateDynamicTableStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.returnStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitReturnStatement([NotNull] irdbimport4Parser.ReturnStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.columnizeStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitColumnizeStatement([NotNull] irdbimport4Parser.ColumnizeStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.decolumnizeStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitDecolumnizeStatement([NotNull] irdbimport4Parser.DecolumnizeStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.createTableDatatype"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCreateTableDatatype([NotNull] irdbimport4Parser.CreateTableDatatypeContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.maxCpusStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitMaxCpusStatement([NotNull] irdbimport4Parser.MaxCpusStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetStatement([NotNull] irdbimport4Parser.SetStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setCultureStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetCultureStatement([NotNull] irdbimport4Parser.SetCultureStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setDebugImportStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetDebugImportStatement([NotNull] irdbimport4Parser.SetDebugImportStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setCollationStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetCollationStatement([NotNull] irdbimport4Parser.SetCollationStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setPDS"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetPDS([NotNull] irdbimport4Parser.SetPDSContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setBitpack"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetBitpack([NotNull] irdbimport4Parser.SetBitpackContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setColumnSanityChecks"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetColumnSanityChecks([NotNull] irdbimport4Parser.SetColumnSanityChecksContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setConcurrentStreamsStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetConcurrentStreamsStatement([NotNull] irdbimport4Parser.SetConcurrentStreamsStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setMinSizeToLoadBeforeGCStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetMinSizeToLoadBeforeGCStatement([NotNull] irdbimport4Parser.SetMinSizeToLoadBeforeGCStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setDisableThreeValueLogicStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetDisableThreeValueLogicStatement([NotNull] irdbimport4Parser.SetDisableThreeValueLogicStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.setPUIS"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSetPUIS([NotNull] irdbimport4Parser.SetPUISContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.createClusteredIndex"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCreateClusteredIndex([NotNull] irdbimport4Parser.CreateClusteredIndexContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.declareStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitDeclareStatement([NotNull] irdbimport4Parser.DeclareStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.impDatatype"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImpDatatype([NotNull] irdbimport4Parser.ImpDatatypeContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.executeStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitExecuteStatement([NotNull] irdbimport4Parser.ExecuteStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.searchCondition"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSearchCondition([NotNull] irdbimport4Parser.SearchConditionContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.searchCondition1"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSearchCondition1([NotNull] irdbimport4Parser.SearchCondition1Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.searchCondition2"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSearchCondition2([NotNull] irdbimport4Parser.SearchCondition2Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.searchCondition3"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSearchCondition3([NotNull] irdbimport4Parser.SearchCondition3Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.expression_list"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitExpression_list([NotNull] irdbimport4Parser.Expression_listContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.impExpression"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImpExpression([NotNull] irdbimport4Parser.ImpExpressionContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.impExpression_l0"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImpExpression_l0([NotNull] irdbimport4Parser.ImpExpression_l0Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.impExpression_l1"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImpExpression_l1([NotNull] irdbimport4Parser.ImpExpression_l1Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.impExpression_l2"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImpExpression_l2([NotNull] irdbimport4Parser.ImpExpression_l2Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.impExpression_l3"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitImpExpression_l3([NotNull] irdbimport4Parser.ImpExpression_l3Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.subImpExpression"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitSubImpExpression([NotNull] irdbimport4Parser.SubImpExpressionContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.constant"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitConstant([NotNull] irdbimport4Parser.ConstantContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.predicate"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitPredicate([NotNull] irdbimport4Parser.PredicateContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.caseStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCaseStatement([NotNull] irdbimport4Parser.CaseStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.caseStatement1"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCaseStatement1([NotNull] irdbimport4Parser.CaseStatement1Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.caseStatement2"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitCaseStatement2([NotNull] irdbimport4Parser.CaseStatement2Context context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.iifStatement"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitIifStatement([NotNull] irdbimport4Parser.IifStatementContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.functionOp_1p"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitFunctionOp_1p([NotNull] irdbimport4Parser.FunctionOp_1pContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.functionOp_2p"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitFunctionOp_2p([NotNull] irdbimport4Parser.FunctionOp_2pContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.functionOp_3p"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitFunctionOp_3p([NotNull] irdbimport4Parser.FunctionOp_3pContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.functionOp_np"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitFunctionOp_np([NotNull] irdbimport4Parser.FunctionOp_npContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.comparisonOperator"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitComparisonOperator([NotNull] irdbimport4Parser.ComparisonOperatorContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.id"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitId([NotNull] irdbimport4Parser.IdContext context);
  /// <summary>
  /// Visit a parse tree produced by <see cref="irdbimport4Parser.textlen"/>.
  /// </summary>
  /// <param name="context">The parse tree.</param>
  /// <return>The visitor result.</return>
  Result VisitTextlen([NotNull] irdbimport4Parser.TextlenContext context);
}
