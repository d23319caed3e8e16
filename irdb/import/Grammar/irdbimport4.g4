/*
 * irdbimport4: the import script language of irdbImport (irdb.import.Program).
 *
 * A script is a list of statements run in order by ImpProgram; the embedded
 * actions build the command objects (irdb.import.*Command) and the expression
 * trees (ImpExpression / ImpWhereExpression) while parsing.
 *
 * Generated with the ANTLR 4.6.6 C# tool (see REGENERATE.txt). Only the lexer
 * and the parser are taken from the generated output; the listener, base
 * listener and visitor of the project are kept as they are.
 *
 * Conventions:
 *   - keywords are case-insensitive; a statement may end with ';'
 *   - comments: -- to end of line, and /* ... * /
 *   - variables are @name (the same dictionary is visible to the embedded SQL)
 *   - a table field is table.field (current row of MOVEFIRST/MOVENEXT) or
 *     table.field(row); also table.EOF, table.ROWCOUNT, table.EXISTS
 *   - identifiers: name, [name] or "name"; a name that is a keyword of this
 *     language (date, text, file, when ...) must be written [date]
 *   - strings: 'text' ('' for a quote); decimals end in M (12.50M)
 *   - SQL text is written between braces: SQL { select ... into t from ... }
 *     (braces inside may nest one level, or stand in quoted strings)
 *   - EXIT and FORCEGC take an optional value: end them with ';' when
 *     the next statement is SQL { }, which would otherwise be read as that value
 *   - script parameters: $(0) is the script path, $(1).. the arguments after
 *     it; they are replaced as text in SQL text, SQL files and table names,
 *     and are also declared as the string variables @ARG0, @ARG1, ..
 */
grammar irdbimport4;

@parser::header {
using System.Collections.Generic;
}

@parser::members {
    // strips the quotes of a '...' literal and turns '' into '
    static string unquote(string s)
    {
        return s.Substring(1, s.Length - 2).Replace("''", "'");
    }
}

@lexer::members {
    // a character the lexer cannot match stops the parse, like a parser error
    // (MyBailErrorStrategy) does
    // (reported where the token that cannot be matched starts, e.g. a string or
    // SQL block that is not closed)
    public override void Recover(LexerNoViableAltException e)
    {
        string input = _tokenStartCharIndex < InputStream.Size ? ((Antlr4.Runtime.ICharStream)InputStream).GetText(Antlr4.Runtime.Misc.Interval.Of(_tokenStartCharIndex, _tokenStartCharIndex)) : "<EOF>";
        irdb.ConLogger.WriteLine("An error occurred parsing the import file at Line " + _tokenStartLine + " char " + _tokenStartCharPositionInLine + " at input '" + input + "'");
        throw new Antlr4.Runtime.Misc.ParseCanceledException(e.ToString());
    }
}

// ---------------------------------------------------------------- program

parseProgram returns [ImpProgram prog]
@init { $prog = new ImpProgram(); }
    : ( s=statement { $prog.addCommand($s.cmd); } | SEMI )* EOF
    ;

statement returns [Command cmd]
    : ( ifStatement { $cmd = $ifStatement.cmd; }
      | assertStatement { $cmd = $assertStatement.cmd; }
      | tryStatement { $cmd = $tryStatement.cmd; }
      | whileStatement { $cmd = $whileStatement.cmd; }
      | forStatement { $cmd = $forStatement.cmd; }
      | parallelStatement { $cmd = $parallelStatement.cmd; }
      | datasourceStatement { $cmd = $datasourceStatement.cmd; }
      | closeStatement { $cmd = $closeStatement.cmd; }
      | breakpointStatement { $cmd = $breakpointStatement.cmd; }
      | exportStatement { $cmd = $exportStatement.cmd; }
      | importStatement { $cmd = $importStatement.cmd; }
      | saveStatement { $cmd = $saveStatement.cmd; }
      | flushStatement { $cmd = $flushStatement.cmd; }
      | debugStatement { $cmd = $debugStatement.cmd; }
      | noParallelStatement { $cmd = $noParallelStatement.cmd; }
      | timingsStatement { $cmd = $timingsStatement.cmd; }
      | dropStatement { $cmd = $dropStatement.cmd; }
      | allowStatement { $cmd = $allowStatement.cmd; }
      | renameStatement { $cmd = $renameStatement.cmd; }
      | addConstantColumnStatement { $cmd = $addConstantColumnStatement.cmd; }
      | alterTableAddColumnStatement { $cmd = $alterTableAddColumnStatement.cmd; }
      | alterTableAddColumnsStatement { $cmd = $alterTableAddColumnsStatement.cmd; }
      | alterTableRemoveColumnStatement { $cmd = $alterTableRemoveColumnStatement.cmd; }
      | slurpStatement { $cmd = $slurpStatement.cmd; }
      | sqlStatement { $cmd = $sqlStatement.cmd; }
      | sqlFileStatement { $cmd = $sqlFileStatement.cmd; }
      | exitStatement { $cmd = $exitStatement.cmd; }
      | printStatement { $cmd = $printStatement.cmd; }
      | customioStatement { $cmd = $customioStatement.cmd; }
      | cmdExecStatement { $cmd = $cmdExecStatement.cmd; }
      | saveTableStatement { $cmd = $saveTableStatement.cmd; }
      | scriptExecStatement { $cmd = $scriptExecStatement.cmd; }
      | movenextStatement { $cmd = $movenextStatement.cmd; }
      | movefirstStatement { $cmd = $movefirstStatement.cmd; }
      | buffer2dStatement { $cmd = $buffer2dStatement.cmd; }
      | importTimeoutStatement { $cmd = $importTimeoutStatement.cmd; }
      | exportTimeoutStatement { $cmd = $exportTimeoutStatement.cmd; }
      | sleepStatement { $cmd = $sleepStatement.cmd; }
      | forceGCStatement { $cmd = $forceGCStatement.cmd; }
      | loadAssemblyStatement { $cmd = $loadAssemblyStatement.cmd; }
      | insertStatement { $cmd = $insertStatement.cmd; }
      | createTableStatement { $cmd = $createTableStatement.cmd; }
      | reorderTableStatement { $cmd = $reorderTableStatement.cmd; }
      | createDynamicTableStatement { $cmd = $createDynamicTableStatement.cmd; }
      | returnStatement { $cmd = $returnStatement.cmd; }
      | columnizeStatement { $cmd = $columnizeStatement.cmd; }
      | decolumnizeStatement { $cmd = $decolumnizeStatement.cmd; }
      | maxCpusStatement { $cmd = $maxCpusStatement.cmd; }
      | setStatement { $cmd = $setStatement.cmd; }
      | setCultureStatement { $cmd = $setCultureStatement.cmd; }
      | setDebugImportStatement { $cmd = $setDebugImportStatement.cmd; }
      | setCollationStatement { $cmd = $setCollationStatement.cmd; }
      | setPDS { $cmd = $setPDS.cmd; }
      | setBitpack { $cmd = $setBitpack.cmd; }
      | setColumnSanityChecks { $cmd = $setColumnSanityChecks.cmd; }
      | setConcurrentStreamsStatement { $cmd = $setConcurrentStreamsStatement.cmd; }
      | setMinSizeToLoadBeforeGCStatement { $cmd = $setMinSizeToLoadBeforeGCStatement.cmd; }
      | setDisableThreeValueLogicStatement { $cmd = $setDisableThreeValueLogicStatement.cmd; }
      | setPUIS { $cmd = $setPUIS.cmd; }
      | createClusteredIndex { $cmd = $createClusteredIndex.cmd; }
      | declareStatement { $cmd = $declareStatement.cmd; }
      | executeStatement { $cmd = $executeStatement.cmd; }
      ) SEMI?
    ;

// ---------------------------------------------------------------- control flow

// IF cond [THEN] ... [ELSE ...] END IF
ifStatement returns [Command cmd]
@init { IfCommand ifCmd = null; }
    : IF c=searchCondition { ifCmd = new IfCommand($c.w); $cmd = ifCmd; } THEN?
      ( s=statement { ifCmd.addThenCommand($s.cmd); } )*
      ( ELSE ( e=statement { ifCmd.addElseCommand($e.cmd); } )* )?
      END IF
    ;

// ASSERT cond [, message]
// (the condition's text is kept for the message: ImpExpression.ToString does not print comparisons)
assertStatement returns [Command cmd]
@init { AssertCommand assertCmd = null; }
    : ASSERT c=searchCondition
      {
        assertCmd = new AssertCommand($c.w, null);
        assertCmd.conditionText = $c.start.InputStream.GetText(Antlr4.Runtime.Misc.Interval.Of($c.start.StartIndex, $c.stop.StopIndex));
        $cmd = assertCmd;
      }
      ( COMMA m=impExpression { assertCmd.message = $m.exp; } )?
    ;

// TRY ... CATCH ... END TRY
tryStatement returns [Command cmd]
@init { TryCommand tryCmd = new TryCommand(); $cmd = tryCmd; }
    : TRY ( s=statement { tryCmd.addTryCommand($s.cmd); } )*
      CATCH ( c=statement { tryCmd.addCatchCommand($c.cmd); } )*
      END TRY
    ;

// WHILE cond ... END WHILE
whileStatement returns [Command cmd]
@init { WhileCommand whileCmd = null; }
    : WHILE c=searchCondition { whileCmd = new WhileCommand($c.w); $cmd = whileCmd; }
      ( s=statement { whileCmd.addCommand($s.cmd); } )*
      END WHILE
    ;

// FOR @v = from TO to [STEP n] ... END FOR
forStatement returns [Command cmd]
@init { ForCommand forCmd = null; }
    : FOR v=AT_LABEL EQ a=impExpression TO b=impExpression { forCmd = new ForCommand($v.text, $a.exp, $b.exp); $cmd = forCmd; }
      ( STEP n=impExpression { forCmd.setStep($n.exp); } )?
      ( s=statement { forCmd.addCommand($s.cmd); } )*
      END FOR
    ;

// PARALLEL ... END PARALLEL: each statement is one lane
parallelStatement returns [Command cmd]
@init { ParallelCommand parCmd = new ParallelCommand(); $cmd = parCmd; }
    : PARALLEL ( s=statement { parCmd.addCommand($s.cmd); } )* END PARALLEL
    ;

// DATASOURCE name <type> 'connection string' [CLASS 'class or provider'] [NOREUSE]
datasourceStatement returns [Command cmd]
locals [DatasourceType dsType, ImpExpression className, bool reuse]
@init { $reuse = true; $className = null; }
    : DATASOURCE n=id
      ( ODBC { $dsType = DatasourceType.ODBC; }
      | OLEDB { $dsType = DatasourceType.OLEDB; }
      | SQLSERVER { $dsType = DatasourceType.SQLSERVER; }
      | LOCAL_IRDB { $dsType = DatasourceType.LOCAL_IRDB; }
      | LAZYLOAD_LOCAL_IRDB { $dsType = DatasourceType.LAZYLOAD_LOCAL_IRDB; }
      | REMOTE_IRDB { $dsType = DatasourceType.REMOTE_IRDB; }
      | REMOTE_STREAMABLE_IRDB { $dsType = DatasourceType.REMOTE_STREAMABLE_IRDB; }
      | DOTNET_PROVIDER { $dsType = DatasourceType.DOTNET_PROVIDER; }
      | DOTNET_CONNECTION { $dsType = DatasourceType.DOTNET_CONNECTION; }
      | PARQUET { $dsType = DatasourceType.PARQUET; }
      | CSV { $dsType = DatasourceType.DOTNET_CONNECTION; $className = new ImpExpression(); $className.setStringConst("irdb.csv.CsvConnection"); }
      )
      c=impExpression
      ( CLASS k=impExpression { $className = $k.exp; } )?
      ( NOREUSE { $reuse = false; } )?
      { $cmd = new DatasourceCommand($n.s, $dsType, $c.exp, $className, $reuse); }
    ;

// CLOSE datasource
closeStatement returns [Command cmd]
    : CLOSE n=id { $cmd = new CloseCommand($n.s); }
    ;

// BREAKPOINT: hands control to the breakpoint handler (irdbTest ImpDebug)
breakpointStatement returns [Command cmd]
    : BREAKPOINT { $cmd = new BreakpointCommand(); }
    ;

// EXPORT table TO datasource [AS target table]
exportStatement returns [Command cmd]
@init { string target = null; }
    : EXPORT t=id TO d=id ( AS a=id { target = $a.s; } )?
      { $cmd = new ExportCommand($t.s, $d.s, target); }
    ;

// IMPORT table step [, step ...]
importStatement returns [Command cmd]
@init { ImportCommand impCmd = null; }
    : IMPORT t=id { impCmd = new ImportCommand($t.s); $cmd = impCmd; }
      a=importStep { impCmd.addStep($a.step); }
      ( COMMA b=importStep { impCmd.addStep($b.step); } )*
    ;

// FROM datasource TABLE name | FROM datasource SQL {..} | FROM datasource FILE 'file.sql'
// (TABLE schema.name is passed on as schema.name; TABLE 'text' passes the text as it is)
importStep returns [ImportCommandStep step]
@init { string name = null; }
    : FROM d=id
      ( TABLE t=id { name = $t.s; } ( DOT t2=id { name = name + "." + $t2.s; } )* { $step = new ImportCommandStep(ImportCommandType.TABLE, $d.s, name); }
      | TABLE ts=STRING_LITERAL { $step = new ImportCommandStep(ImportCommandType.TABLE, $d.s, unquote($ts.text)); }
      | SQL q=SQL_TEXT { $step = new ImportCommandStep(ImportCommandType.SQL, $d.s, $q.text); }
      | SQL qs=STRING_LITERAL { $step = new ImportCommandStep(ImportCommandType.SQL, $d.s, unquote($qs.text)); }
      | FILE f=STRING_LITERAL { $step = new ImportCommandStep(ImportCommandType.FILE, $d.s, unquote($f.text)); }
      )
    ;

// SAVE [TO file] [VERIFY]
saveStatement returns [Command cmd]
@init { SaveCommand saveCmd = new SaveCommand(); $cmd = saveCmd; }
    : SAVE ( TO f=impExpression { saveCmd.setFileName($f.exp); } )?
      ( VERIFY { saveCmd.verify = true; } )?
    ;

// FLUSH [TABLE name] [TO file]
flushStatement returns [Command cmd]
@init { FlushCommand flushCmd = new FlushCommand(); $cmd = flushCmd; }
    : FLUSH ( TABLE t=id { flushCmd.tableName = $t.s; } )?
      ( TO f=impExpression { flushCmd.fileName = $f.exp; } )?
    ;

// DEBUG ON|OFF|<bool expression>
debugStatement returns [Command cmd]
    : DEBUG ( ON { ImpExpression on = new ImpExpression(); on.setBoolConst(true); $cmd = new DebugCommand(on); }
            | OFF { ImpExpression off = new ImpExpression(); off.setBoolConst(false); $cmd = new DebugCommand(off); }
            | e=impExpression { $cmd = new DebugCommand($e.exp); }
            )
    ;

noParallelStatement returns [Command cmd]
    : NO PARALLEL { $cmd = new NoParallelCommand(); }
    ;

timingsStatement returns [Command cmd]
    : TIMINGS { $cmd = new TimingsCommand(); }
    ;

// DROP [TABLE] [IF EXISTS] name [SHRED] [IN datasource]
dropStatement returns [Command cmd]
@init { DropCommand dropCmd = null; bool ifExists = false; }
    : DROP TABLE? ( IF EXISTS { ifExists = true; } )? t=id { dropCmd = new DropCommand($t.s, ifExists); $cmd = dropCmd; }
      ( SHRED { dropCmd.shred = true; } )?
      ( IN d=id { dropCmd.datasourceName = $d.s; } )?
    ;

// ALLOW DROP|TRUNCATE [ON] datasource
allowStatement returns [Command cmd]
@init { bool drop = false; }
    : ALLOW ( DROP { drop = true; } | TRUNCATE { drop = false; } ) ON? d=id
      { $cmd = new AllowCommand($d.s, drop); }
    ;

// RENAME [TABLE] old [TO] new
renameStatement returns [Command cmd]
    : RENAME TABLE? a=id TO? b=id { $cmd = new RenameCommand($a.s, $b.s); }
    ;

// ADD CONSTANT COLUMN name = value (added to every columnized table that lacks it)
addConstantColumnStatement returns [Command cmd]
    : ADD CONSTANT COLUMN c=id EQ e=impExpression { $cmd = new AddConstantColumnCommand($c.s, $e.exp); }
    ;

// ALTER TABLE t ADD COLUMN c AS {sql expression}
alterTableAddColumnStatement returns [Command cmd]
@init { string sql = null; }
    : ALTER TABLE t=id ADD COLUMN c=id AS
      ( q=SQL_TEXT { sql = $q.text; } | qs=STRING_LITERAL { sql = unquote($qs.text); } )
      { AlterTableAddColumnCommand add = new AlterTableAddColumnCommand($t.s); add.addColumn($c.s, sql); $cmd = add; }
    ;

// ALTER TABLE t ADD COLUMNS c1 AS {sql}, c2 AS {sql} ...
alterTableAddColumnsStatement returns [Command cmd]
@init { AlterTableAddColumnCommand add = null; string sql = null; }
    : ALTER TABLE t=id ADD COLUMNS { add = new AlterTableAddColumnCommand($t.s); $cmd = add; }
      c=id AS ( q=SQL_TEXT { sql = $q.text; } | qs=STRING_LITERAL { sql = unquote($qs.text); } )
      { add.addColumn($c.s, sql); }
      ( COMMA c2=id AS ( q2=SQL_TEXT { sql = $q2.text; } | qs2=STRING_LITERAL { sql = unquote($qs2.text); } )
        { add.addColumn($c2.s, sql); } )*
    ;

// ALTER TABLE t REMOVE COLUMN [IF EXISTS] c
alterTableRemoveColumnStatement returns [Command cmd]
@init { bool ifExists = false; }
    : ALTER TABLE t=id REMOVE COLUMN ( IF EXISTS { ifExists = true; } )? c=id
      { $cmd = new AlterTableRemoveColumnCommand($t.s, $c.s, ifExists); }
    ;

// SLURP datasource: imports every table of the datasource
slurpStatement returns [Command cmd]
    : SLURP d=id { $cmd = new SlurpCommand($d.s); }
    ;

// SQL { ... } runs SQL on the database being built
sqlStatement returns [Command cmd]
    : SQL ( q=SQL_TEXT { $cmd = new SQLCommand($q.text); }
          | qs=STRING_LITERAL { $cmd = new SQLCommand(unquote($qs.text)); }
          )
    ;

sqlFileStatement returns [Command cmd]
@init { SqlFileCommand fileCmd = new SqlFileCommand(); $cmd = fileCmd; }
    : SQLFILE f=impExpression { fileCmd.setFileName($f.exp); }
    ;

// EXIT [exit code]
exitStatement returns [Command cmd]
    : EXIT { $cmd = new ExitCommand(null); } ( e=impExpression { $cmd = new ExitCommand($e.exp); } )?
    ;

printStatement returns [Command cmd]
    : PRINT e=impExpression { $cmd = new PrintCommand($e.exp); }
    ;

// CUSTOMIO 'assembly', 'class'
customioStatement returns [Command cmd]
    : CUSTOMIO a=impExpression COMMA c=impExpression { $cmd = new CustomIOCommand($a.exp, $c.exp); }
    ;

// CMDEXEC 'program' [, 'parameters']
cmdExecStatement returns [Command cmd]
    : CMDEXEC p=impExpression { $cmd = new CmdExecCommand($p.exp, null); }
      ( COMMA a=impExpression { $cmd = new CmdExecCommand($p.exp, $a.exp); } )?
    ;

// SAVETABLE table, file [, CSV|PARQUET|INMEMORY]
saveTableStatement returns [Command cmd]
@init { SaveTableMode mode = SaveTableMode.INMEMORY; }
    : SAVETABLE t=impExpression COMMA f=impExpression
      ( COMMA ( CSV { mode = SaveTableMode.CSV; } | PARQUET { mode = SaveTableMode.PARQUET; } | INMEMORY { mode = SaveTableMode.INMEMORY; } ) )?
      { $cmd = new SaveTableCommand($t.exp, $f.exp, mode); }
    ;

scriptExecStatement returns [Command cmd]
    : SCRIPTEXEC e=impExpression { $cmd = new ScriptExecCommand($e.exp); }
    ;

movenextStatement returns [Command cmd]
    : MOVENEXT t=id { $cmd = new MoveNextCommand($t.s); }
    ;

movefirstStatement returns [Command cmd]
    : MOVEFIRST t=id { $cmd = new MoveFirstCommand($t.s); }
    ;

buffer2dStatement returns [Command cmd]
    : BUFFER2D e=impExpression { $cmd = new Buffer2dCommand($e.exp); }
    ;

importTimeoutStatement returns [Command cmd]
    : IMPORTTIMEOUT e=impExpression { $cmd = new ImportTimeoutCommand($e.exp); }
    ;

exportTimeoutStatement returns [Command cmd]
    : EXPORTTIMEOUT e=impExpression { $cmd = new ExportTimeoutCommand($e.exp); }
    ;

sleepStatement returns [Command cmd]
    : SLEEP e=impExpression { $cmd = new SleepCommand($e.exp); }
    ;

// FORCEGC: collect now; FORCEGC n: collect every n rows while importing
forceGCStatement returns [Command cmd]
    : FORCEGC { $cmd = new ForceGCCommand(null); } ( e=impExpression { $cmd = new ForceGCCommand($e.exp); } )?
    ;

loadAssemblyStatement returns [Command cmd]
    : LOADASSEMBLY e=impExpression { $cmd = new LoadAssemblyCommand($e.exp); }
    ;

// INSERT INTO t (c1, c2) VALUES (e1, e2)
insertStatement returns [Command cmd]
@init { InsertCommand ins = null; }
    : INSERT INTO t=id { ins = new InsertCommand($t.s); $cmd = ins; }
      LPAREN c=id { ins.addColumn($c.s); } ( COMMA c2=id { ins.addColumn($c2.s); } )* RPAREN
      VALUES LPAREN v=impExpression { ins.addValue($v.exp); } ( COMMA v2=impExpression { ins.addValue($v2.exp); } )* RPAREN
    ;

// CREATE TABLE t (c1 type, c2 type ...)
createTableStatement returns [Command cmd]
@init { CreateTableCommand create = null; }
    : CREATE TABLE t=id { create = new CreateTableCommand($t.s); $cmd = create; }
      LPAREN c=id d=createTableDatatype { create.addColumn($c.s, $d.type, $d.width); }
      ( COMMA c2=id d2=createTableDatatype { create.addColumn($c2.s, $d2.type, $d2.width); } )* RPAREN
    ;

// REORDER [TABLE] t [BY] c1 [ASC|DESC], c2 ...
reorderTableStatement returns [Command cmd]
@init { ReorderTableCommand reorder = null; OrderDir dir = OrderDir.ASC; }
    : REORDER TABLE? t=id { reorder = new ReorderTableCommand($t.s); $cmd = reorder; } BY?
      c=id { dir = OrderDir.ASC; } ( ASC | DESC { dir = OrderDir.DESC; } )? { reorder.addColumn($c.s, dir); }
      ( COMMA c2=id { dir = OrderDir.ASC; } ( ASC | DESC { dir = OrderDir.DESC; } )? { reorder.addColumn($c2.s, dir); } )*
    ;

// CREATE DYNAMIC TABLE t FROM datasource SQL {..} : a table read from its source
// each time a query uses it
createDynamicTableStatement returns [Command cmd]
    : CREATE DYNAMIC TABLE t=id s=importStep { $cmd = new CreateDynamicTableCommand($t.s, $s.step); }
    ;

// RETURN table: hands a table back to the caller and stops
returnStatement returns [Command cmd]
    : RETURN e=impExpression { $cmd = new ReturnCommand($e.exp); }
    ;

columnizeStatement returns [Command cmd]
    : COLUMNIZE t=id { $cmd = new ColumnizeCommand($t.s); }
    ;

decolumnizeStatement returns [Command cmd]
    : DECOLUMNIZE t=id { $cmd = new DecolumnizeCommand($t.s); }
    ;

// the .NET type name and width InMemoryTable.addColumnDotNet takes
createTableDatatype returns [string type, int width]
@init { $width = -1; }
    : ( VARCHAR | NVARCHAR | CHAR | NCHAR | TEXT | NTEXT | STRING ) { $type = "System.String"; } ( l=textlen { $width = $l.len; } )?
    | ( INT | INTEGER | INT32 ) { $type = "System.Int32"; }
    | ( BIGINT | LONG | INT64 ) { $type = "System.Int64"; }
    | SMALLINT { $type = "System.Int16"; }
    | ( TINYINT | BYTE ) { $type = "System.Byte"; }
    | ( FLOAT | DOUBLE ) { $type = "System.Double"; }
    | REAL_KW { $type = "System.Single"; }
    | ( BIT | BOOLEAN | BOOL ) { $type = "System.Boolean"; }
    | ( DATETIME | DATE ) { $type = "System.DateTime"; }
    | DECIMAL { $type = "System.Decimal"; }
    | ( UNIQUEIDENTIFIER | GUID ) { $type = "System.Guid"; }
    | VECTOR v=textlen { $type = "System.Float[]"; $width = $v.len; }
    ;

// ---------------------------------------------------------------- settings

maxCpusStatement returns [Command cmd]
    : MAXCPUS EQ? e=impExpression { $cmd = new MaxCpusCommand($e.exp); }
    ;

// SET @var = e | SET table.field = e | SET table.field(row) = e
setStatement returns [Command cmd]
    : SET v=AT_LABEL EQ e=impExpression { $cmd = new SetCommand($v.text, $e.exp); }
    | SET t=id DOT f=id EQ e2=impExpression { $cmd = new SetCommand($t.s, $f.s, $e2.exp); }
    | SET t2=id DOT f2=id LPAREN r=impExpression RPAREN EQ e3=impExpression { $cmd = new SetCommand($t2.s, $f2.s, $r.exp, $e3.exp); }
    ;

setCultureStatement returns [Command cmd]
    : SET CULTURE EQ? e=impExpression { $cmd = new SetCultureCommand($e.exp); }
    ;

setDebugImportStatement returns [Command cmd]
    : SET DEBUGIMPORT EQ? e=impExpression { $cmd = new SetDebugImportCommand($e.exp); }
    ;

setCollationStatement returns [Command cmd]
    : SET COLLATION EQ? e=impExpression { $cmd = new SetCollationCommand($e.exp); }
    ;

setPDS returns [Command cmd]
    : SET PRESERVE_DECIMAL EQ? e=impExpression { $cmd = new SetPreserveDecimalCommand($e.exp); }
    ;

setBitpack returns [Command cmd]
    : SET BITPACK EQ? e=impExpression { $cmd = new SetBitpackCommand($e.exp); }
    ;

setColumnSanityChecks returns [Command cmd]
    : SET COLUMNSANITYCHECKS EQ? e=impExpression { $cmd = new SetColumnSanityChecksCommand($e.exp); }
    ;

setConcurrentStreamsStatement returns [Command cmd]
    : SET CONCURRENTSTREAMS EQ? e=impExpression { $cmd = new SetConcurrentStreamsCommand($e.exp); }
    ;

setMinSizeToLoadBeforeGCStatement returns [Command cmd]
    : SET MINSIZETOLOADBEFOREGC EQ? e=impExpression { $cmd = new SetMinSizeToLoadBeforeGCCommand($e.exp); }
    ;

setDisableThreeValueLogicStatement returns [Command cmd]
    : SET DISABLE_THREE_VALUE_LOGIC EQ? e=impExpression { $cmd = new SetDisableThreeValueLogicCommand($e.exp); }
    ;

setPUIS returns [Command cmd]
    : SET PRESERVE_UNIQUEIDENTIFIER EQ? e=impExpression { $cmd = new SetPreserveUniqueIdentifierCommand($e.exp); }
    ;

// CREATE CLUSTERED INDEX ON t(f)
createClusteredIndex returns [Command cmd]
    : CREATE CLUSTERED INDEX ON t=id LPAREN f=id RPAREN { $cmd = new CreateClusteredIndexCommand($t.s, $f.s); }
    ;

// DECLARE @v [AS] type [= e]
declareStatement returns [Command cmd]
@init { DeclareCommand decl = null; }
    : DECLARE v=AT_LABEL AS? d=impDatatype { decl = new DeclareCommand($v.text, $d.type); $cmd = decl; }
      ( EQ e=impExpression { decl.setInitialValue($e.exp); } )?
    ;

impDatatype returns [ImpDataTypes type]
    : ( VARCHAR | NVARCHAR | CHAR | NCHAR | TEXT | NTEXT | STRING ) textlen? { $type = ImpDataTypes.STRING; }
    | ( INT | INTEGER | INT32 | SMALLINT | TINYINT | BYTE ) { $type = ImpDataTypes.INT32; }
    | ( BIGINT | LONG | INT64 ) { $type = ImpDataTypes.INT64; }
    | ( FLOAT | DOUBLE | REAL_KW ) { $type = ImpDataTypes.DOUBLE; }
    | ( BIT | BOOLEAN | BOOL ) { $type = ImpDataTypes.BOOLEAN; }
    | ( DATETIME | DATE ) { $type = ImpDataTypes.DATETIME; }
    | DECIMAL { $type = ImpDataTypes.DECIMAL; }
    | ( UNIQUEIDENTIFIER | GUID ) { $type = ImpDataTypes.GUID; }
    | VECTOR textlen? { $type = ImpDataTypes.VECTOR; }
    ;

// EXECUTE <string expression>: runs SQL built at run time on the database
executeStatement returns [Command cmd]
    : ( EXECUTE | EXEC ) e=impExpression { $cmd = new ExecuteCommand($e.exp); }
    ;

// ---------------------------------------------------------------- conditions

searchCondition returns [ImpWhereExpression w]
    : a=searchCondition1 { $w = $a.w; }
      ( OR b=searchCondition1 { ImpWhereExpression or = new ImpWhereExpression(); or.setLogic(ExpLogic.OR, $w, $b.w); $w = or; } )*
    ;

searchCondition1 returns [ImpWhereExpression w]
    : a=searchCondition2 { $w = $a.w; }
      ( AND b=searchCondition2 { ImpWhereExpression and = new ImpWhereExpression(); and.setLogic(ExpLogic.AND, $w, $b.w); $w = and; } )*
    ;

searchCondition2 returns [ImpWhereExpression w]
    : NOT a=searchCondition2 { $w = new ImpWhereExpression(); $w.setNot($a.w); }
    | b=searchCondition3 { $w = $b.w; }
    ;

searchCondition3 returns [ImpWhereExpression w]
    : p=predicate { $w = new ImpWhereExpression(); $w.setPredicate($p.exp); }
    | LPAREN c=searchCondition RPAREN { $w = $c.w; }
    ;

// ---------------------------------------------------------------- expressions

expression_list returns [List<ImpExpression> list]
@init { $list = new List<ImpExpression>(); }
    : a=impExpression { $list.Add($a.exp); } ( COMMA b=impExpression { $list.Add($b.exp); } )*
    ;

impExpression returns [ImpExpression exp]
    : a=impExpression_l0 { $exp = $a.exp; }
    ;

// + -
impExpression_l0 returns [ImpExpression exp]
@init { ImpExpType op = ImpExpType.PLUS; }
    : a=impExpression_l1 { $exp = $a.exp; }
      ( ( PLUS { op = ImpExpType.PLUS; } | MINUS { op = ImpExpType.MINUS; } ) b=impExpression_l1
        { ImpExpression e = new ImpExpression(); e.setArithmetic(op, $exp, $b.exp); $exp = e; } )*
    ;

// * / % MOD
impExpression_l1 returns [ImpExpression exp]
@init { ImpExpType op = ImpExpType.MULT; }
    : a=impExpression_l2 { $exp = $a.exp; }
      ( ( STAR { op = ImpExpType.MULT; } | DIVIDE { op = ImpExpType.DIV; } | ( PERCENT | MOD ) { op = ImpExpType.MOD; } ) b=impExpression_l2
        { ImpExpression e = new ImpExpression(); e.setArithmetic(op, $exp, $b.exp); $exp = e; } )*
    ;

// unary minus: a negative constant, or 0 - x
impExpression_l2 returns [ImpExpression exp]
    : MINUS a=impExpression_l2
      {
        $exp = $a.exp;
        if ($exp.type == ImpExpType.INT32_CONST) $exp.setIntLongConst(-(long)$exp.intconst);
        else if ($exp.type == ImpExpType.INT64_CONST) $exp.setIntLongConst(-$exp.longconst);
        else if ($exp.type == ImpExpType.DOUBLE_CONST) $exp.setRealConst(-$exp.realconst);
        else if ($exp.type == ImpExpType.DECIMAL_CONST) $exp.setDecimalConst(-$exp.decimalconst);
        else
        {
            ImpExpression zero = new ImpExpression();
            zero.setIntConst(0);
            $exp = new ImpExpression();
            $exp.setArithmetic(ImpExpType.MINUS, zero, $a.exp);
        }
      }
    | PLUS b=impExpression_l2 { $exp = $b.exp; }
    | c=impExpression_l3 { $exp = $c.exp; }
    ;

impExpression_l3 returns [ImpExpression exp]
    : s=subImpExpression { $exp = $s.exp; }
    | LPAREN e=impExpression RPAREN { $exp = $e.exp; }
    ;

subImpExpression returns [ImpExpression exp]
@init { $exp = new ImpExpression(); }
    : k=constant { $exp = $k.exp; }
    | v=AT_LABEL { $exp.setVariable($v.text); }
    | caseStatement { $exp = $caseStatement.exp; }
    | iifStatement { $exp = $iifStatement.exp; }
    | SQL q=SQL_TEXT { $exp.setSql($q.text); }
    | ( DATE LPAREN RPAREN { $exp.setFuncOp_0P(ImpFunc_0P.DATE); }
      | GETDATE LPAREN RPAREN { $exp.setFuncOp_0P(ImpFunc_0P.GETDATE); }
      | GETUTCDATE LPAREN RPAREN { $exp.setFuncOp_0P(ImpFunc_0P.GETUTCDATE); }
      )
    | f1=functionOp_1p LPAREN a1=impExpression RPAREN { $exp.setFuncOp_1P($f1.f, $a1.exp); }
    | f2=functionOp_2p LPAREN a2=impExpression COMMA b2=impExpression RPAREN
      {
        if ($f2.f == ImpFunc_2P.FORMAT) $b2.exp.applyFormatConstHack();
        $exp.setFuncOp_2P($f2.f, $a2.exp, $b2.exp);
      }
    | f3=functionOp_3p LPAREN a3=impExpression COMMA b3=impExpression COMMA c3=impExpression RPAREN { $exp.setFuncOp_3P($f3.f, $a3.exp, $b3.exp, $c3.exp); }
    | fn=functionOp_np LPAREN l=expression_list RPAREN { $exp.setFuncOp_NP($fn.f, $l.list); }
    | t1=id DOT EOF_KW { $exp.setEOF($t1.s); }
    | t2=id DOT ROWCOUNT { $exp.setRowCount($t2.s); }
    | t3=id DOT EXISTS { $exp.setDBField($t3.s, "exists"); }
    | t4=id DOT fd=id { $exp.setDBField($t4.s, $fd.s); }
    | t5=id DOT fr=id LPAREN r=impExpression RPAREN { $exp.setDBField($t5.s, $fr.s, $r.exp); }
    ;

constant returns [ImpExpression exp]
@init { $exp = new ImpExpression(); }
    : s=STRING_LITERAL { $exp.setStringConst(unquote($s.text)); }
    | i=INTEGER_LITERAL
      {
        // too large for a long: a decimal, as the SQL grammar does
        long l;
        if (long.TryParse($i.text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out l))
            $exp.setIntLongConst(l);
        else
            $exp.setDecimalConst(decimal.Parse($i.text, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture));
      }
    | r=REAL_LITERAL { $exp.setRealConst(double.Parse($r.text, System.Globalization.CultureInfo.InvariantCulture)); }
    | d=DECIMAL_LITERAL { $exp.setDecimalConst(decimal.Parse($d.text.Substring(0, $d.text.Length - 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture)); }
    | GUID g=STRING_LITERAL { $exp.setGuidConst(System.Guid.Parse(unquote($g.text))); }
    | TRUE { $exp.setBoolConst(true); }
    | FALSE { $exp.setBoolConst(false); }
    | NULL { $exp.setNull(); }
    | GENTEMP { $exp.setGenTemp(); }
    | CURRENTDIR { $exp.setCurrentDir(); }
    | TODAY { $exp.setToday(); }
    | NOW { $exp.setNow(); }
    | UTCNOW { $exp.setUTCNow(); }
    ;

predicate returns [ImpExpression exp]
    : a=impExpression o=comparisonOperator b=impExpression { $exp = new ImpExpression(); $exp.setComp($o.c, $a.exp, $b.exp); }
    | a2=impExpression { $exp = $a2.exp; }
    ;

// CASE WHEN c THEN a [WHEN ...] [ELSE b] END
caseStatement returns [ImpExpression exp]
@init { ImpExpression last = null; }
    : CASE
      ( w=caseStatement1
        {
          if (last == null) $exp = $w.exp; else last.setCaseStatementAlt2($w.exp);
          last = $w.exp;
        }
      )+
      ( e=caseStatement2 { last.setCaseStatementAlt2($e.exp); } )?
      END
      {
        if (last.p2 == null)
        {
            ImpExpression nullExp = new ImpExpression();
            nullExp.setNull();
            last.setCaseStatementAlt2(nullExp);
        }
      }
    ;

caseStatement1 returns [ImpExpression exp]
    : WHEN c=searchCondition THEN v=impExpression
      { $exp = new ImpExpression(); $exp.setCaseStatement($c.w, null, null); $exp.setCaseStatementAlt1($v.exp); }
    ;

caseStatement2 returns [ImpExpression exp]
    : ELSE v=impExpression { $exp = $v.exp; }
    ;

// IIF(c, a, b)
iifStatement returns [ImpExpression exp]
    : IIF LPAREN c=searchCondition COMMA a=impExpression COMMA b=impExpression RPAREN
      { $exp = new ImpExpression(); $exp.setCaseStatement($c.w, $a.exp, $b.exp); }
    ;

functionOp_1p returns [ImpFunc_1P f]
    : DAY { $f = ImpFunc_1P.DAY; }
    | MONTH { $f = ImpFunc_1P.MONTH; }
    | YEAR { $f = ImpFunc_1P.YEAR; }
    | ABS { $f = ImpFunc_1P.ABS; }
    | FLOOR { $f = ImpFunc_1P.FLOOR; }
    | LEN { $f = ImpFunc_1P.LEN; }
    | LCASE { $f = ImpFunc_1P.LCASE; }
    | UCASE { $f = ImpFunc_1P.UCASE; }
    | SIGN { $f = ImpFunc_1P.SIGN; }
    | LTRIM { $f = ImpFunc_1P.LTRIM; }
    | RTRIM { $f = ImpFunc_1P.RTRIM; }
    | TRIM { $f = ImpFunc_1P.TRIM; }
    | WEEKDAY { $f = ImpFunc_1P.WEEKDAY; }
    | QUARTER { $f = ImpFunc_1P.QUARTER; }
    | HOUR { $f = ImpFunc_1P.HOUR; }
    | MINUTE { $f = ImpFunc_1P.MINUTE; }
    | SECOND { $f = ImpFunc_1P.SECOND; }
    | WEEK { $f = ImpFunc_1P.WEEK; }
    | DAYOFWEEK { $f = ImpFunc_1P.DAYOFWEEK; }
    | DAYOFYEAR { $f = ImpFunc_1P.DAYOFYEAR; }
    | EXP { $f = ImpFunc_1P.EXP; }
    | SQRT { $f = ImpFunc_1P.SQRT; }
    | LOG { $f = ImpFunc_1P.LOG; }
    | SIN { $f = ImpFunc_1P.SIN; }
    | COS { $f = ImpFunc_1P.COS; }
    | TAN { $f = ImpFunc_1P.TAN; }
    | SINH { $f = ImpFunc_1P.SINH; }
    | COSH { $f = ImpFunc_1P.COSH; }
    | TANH { $f = ImpFunc_1P.TANH; }
    | ASIN { $f = ImpFunc_1P.ASIN; }
    | ACOS { $f = ImpFunc_1P.ACOS; }
    | ATAN { $f = ImpFunc_1P.ATAN; }
    | CHAR { $f = ImpFunc_1P.CHAR; }
    | ASCII { $f = ImpFunc_1P.ASCII; }
    | TRUNC { $f = ImpFunc_1P.TRUNC; }
    | REVERSE { $f = ImpFunc_1P.REVERSE; }
    | FILEEXISTS { $f = ImpFunc_1P.FILEEXISTS; }
    | VAREXISTS { $f = ImpFunc_1P.VAREXISTS; }
    | TABLEEXISTS { $f = ImpFunc_1P.TABLEEXISTS; }
    | READFILECONTENTS { $f = ImpFunc_1P.READFILECONTENTS; }
    ;

functionOp_2p returns [ImpFunc_2P f]
    : LEFT { $f = ImpFunc_2P.LEFT; }
    | RIGHT { $f = ImpFunc_2P.RIGHT; }
    | CONCAT { $f = ImpFunc_2P.CONCAT; }
    | FORMAT { $f = ImpFunc_2P.FORMAT; }
    | DATEPART { $f = ImpFunc_2P.DATEPART; }
    | ( TRUNCATE | TRUNC ) { $f = ImpFunc_2P.TRUNCATE; }
    | CONTAINS { $f = ImpFunc_2P.CONTAINS; }
    | SUBSTRING { $f = ImpFunc_2P.SUBSTRING; }
    | CHARINDEX { $f = ImpFunc_2P.CHARINDEX; }
    | REMOVE { $f = ImpFunc_2P.REMOVE; }
    | LOG { $f = ImpFunc_2P.LOG; }
    | POW { $f = ImpFunc_2P.POW; }
    | MAX { $f = ImpFunc_2P.MAX; }
    | MIN { $f = ImpFunc_2P.MIN; }
    | ROUND { $f = ImpFunc_2P.ROUND; }
    | STARTSWITH { $f = ImpFunc_2P.STARTSWITH; }
    | ENDSWITH { $f = ImpFunc_2P.ENDSWITH; }
    | DATEDIFFMILLISECOND { $f = ImpFunc_2P.DATEDIFFMILLISECOND; }
    | DATEDIFFTICK { $f = ImpFunc_2P.DATEDIFFTICK; }
    | ATAN2 { $f = ImpFunc_2P.ATAN2; }
    ;

functionOp_3p returns [ImpFunc_3P f]
    : DATESERIAL { $f = ImpFunc_3P.DATESERIAL; }
    | DATEADD { $f = ImpFunc_3P.DATEADD; }
    | DATEDIFF { $f = ImpFunc_3P.DATEDIFF; }
    | REPLACE { $f = ImpFunc_3P.REPLACE; }
    | SUBSTRING { $f = ImpFunc_3P.SUBSTRING; }
    | CHARINDEX { $f = ImpFunc_3P.CHARINDEX; }
    | INSERT { $f = ImpFunc_3P.INSERT; }
    | REMOVE { $f = ImpFunc_3P.REMOVE; }
    ;

functionOp_np returns [ImpFunc_NP f]
    : CONCAT { $f = ImpFunc_NP.CONCAT; }
    ;

comparisonOperator returns [ExpComp c]
    : EQ { $c = ExpComp.EQ; }
    | ( NEQ1 | NEQ2 ) { $c = ExpComp.NEQ; }
    | LT { $c = ExpComp.LT; }
    | LTE { $c = ExpComp.LTE; }
    | GT { $c = ExpComp.GT; }
    | GTE { $c = ExpComp.GTE; }
    ;

// a table, column or datasource name: name, [name] or "name"
id returns [string s]
    : t=TXT_LABEL { $s = $t.text; }
    | b=SB_LABEL { $s = $b.text; }
    | q=DQ_LABEL { $s = $q.text; }
    ;

// (n): a string width or a vector dimension
textlen returns [int len]
    : LPAREN n=INTEGER_LITERAL RPAREN { $len = int.Parse($n.text, System.Globalization.CultureInfo.InvariantCulture); }
    ;

// ================================================================ lexer

ABS : A B S ;
ACOS : A C O S ;
ADD : A D D ;
ALLOW : A L L O W ;
ALTER : A L T E R ;
AND : A N D ;
AS : A S ;
ASC : A S C ;
ASCII : A S C I I ;
ASIN : A S I N ;
ASSERT : A S S E R T ;
ATAN : A T A N ;
ATAN2 : A T A N '2' ;
BIGINT : B I G I N T ;
BIT : B I T ;
BITPACK : B I T P A C K ;
BOOL : B O O L ;
BOOLEAN : B O O L E A N ;
BREAKPOINT : B R E A K P O I N T ;
BUFFER2D : B U F F E R '2' D ;
BY : B Y ;
BYTE : B Y T E ;
CASE : C A S E ;
CATCH : C A T C H ;
CHAR : C H A R ;
CHARINDEX : C H A R I N D E X ;
CLASS : C L A S S ;
CLOSE : C L O S E ;
CLUSTERED : C L U S T E R E D ;
CMDEXEC : C M D E X E C ;
COLLATION : C O L L A T I O N ;
COLUMN : C O L U M N ;
COLUMNIZE : C O L U M N I Z E ;
COLUMNS : C O L U M N S ;
COLUMNSANITYCHECKS : C O L U M N S A N I T Y C H E C K S ;
CONCAT : C O N C A T ;
CONCURRENTSTREAMS : C O N C U R R E N T S T R E A M S ;
CONSTANT : C O N S T A N T ;
CONTAINS : C O N T A I N S ;
COS : C O S ;
COSH : C O S H ;
CREATE : C R E A T E ;
CSV : C S V ;
CULTURE : C U L T U R E ;
CURRENTDIR : C U R R E N T D I R ;
CUSTOMIO : C U S T O M I O ;
DATASOURCE : D A T A S O U R C E ;
DATE : D A T E ;
DATEADD : D A T E A D D ;
DATEDIFF : D A T E D I F F ;
DATEDIFFMILLISECOND : D A T E D I F F M I L L I S E C O N D ;
DATEDIFFTICK : D A T E D I F F T I C K ;
DATEPART : D A T E P A R T ;
DATESERIAL : D A T E S E R I A L ;
DATETIME : D A T E T I M E ;
DAY : D A Y ;
DAYOFWEEK : D A Y O F W E E K ;
DAYOFYEAR : D A Y O F Y E A R ;
DEBUG : D E B U G ;
DEBUGIMPORT : D E B U G I M P O R T ;
DECIMAL : D E C I M A L ;
DECLARE : D E C L A R E ;
DECOLUMNIZE : D E C O L U M N I Z E ;
DESC : D E S C ;
DISABLE_THREE_VALUE_LOGIC : D I S A B L E '_' T H R E E '_' V A L U E '_' L O G I C ;
DOTNET_CONNECTION : D O T N E T '_' C O N N E C T I O N ;
DOTNET_PROVIDER : D O T N E T '_' P R O V I D E R ;
DOUBLE : D O U B L E ;
DROP : D R O P ;
DYNAMIC : D Y N A M I C ;
ELSE : E L S E ;
END : E N D ;
ENDSWITH : E N D S W I T H ;
EOF_KW : E O F ;
EXEC : E X E C ;
EXECUTE : E X E C U T E ;
EXISTS : E X I S T S ;
EXIT : E X I T ;
EXP : E X P ;
EXPORT : E X P O R T ;
EXPORTTIMEOUT : E X P O R T T I M E O U T ;
FALSE : F A L S E ;
FILE : F I L E ;
FILEEXISTS : F I L E E X I S T S ;
FLOAT : F L O A T ;
FLOOR : F L O O R ;
FLUSH : F L U S H ;
FOR : F O R ;
FORCEGC : F O R C E G C ;
FORMAT : F O R M A T ;
FROM : F R O M ;
GENTEMP : G E N T E M P ;
GETDATE : G E T D A T E ;
GETUTCDATE : G E T U T C D A T E ;
GUID : G U I D ;
HOUR : H O U R ;
IF : I F ;
IIF : I I F ;
IMPORT : I M P O R T ;
IMPORTTIMEOUT : I M P O R T T I M E O U T ;
IN : I N ;
INDEX : I N D E X ;
INMEMORY : I N M E M O R Y ;
INSERT : I N S E R T ;
INT : I N T ;
INT32 : I N T '32' ;
INT64 : I N T '64' ;
INTEGER : I N T E G E R ;
INTO : I N T O ;
LAZYLOAD_LOCAL_IRDB : L A Z Y L O A D '_' L O C A L '_' I R D B ;
LCASE : L C A S E ;
LEFT : L E F T ;
LEN : L E N ;
LOADASSEMBLY : L O A D A S S E M B L Y ;
LOCAL_IRDB : L O C A L '_' I R D B ;
LOG : L O G ;
LONG : L O N G ;
LTRIM : L T R I M ;
MAX : M A X ;
MAXCPUS : M A X C P U S ;
MIN : M I N ;
MINSIZETOLOADBEFOREGC : M I N S I Z E T O L O A D B E F O R E G C ;
MINUTE : M I N U T E ;
MOD : M O D ;
MONTH : M O N T H ;
MOVEFIRST : M O V E F I R S T ;
MOVENEXT : M O V E N E X T ;
NCHAR : N C H A R ;
NO : N O ;
NOREUSE : N O R E U S E ;
NOT : N O T ;
NOW : N O W ;
NTEXT : N T E X T ;
NULL : N U L L ;
NVARCHAR : N V A R C H A R ;
ODBC : O D B C ;
OFF : O F F ;
OLEDB : O L E D B ;
ON : O N ;
OR : O R ;
PARALLEL : P A R A L L E L ;
PARQUET : P A R Q U E T ;
POW : P O W ;
PRESERVE_DECIMAL : P R E S E R V E '_' D E C I M A L ;
PRESERVE_UNIQUEIDENTIFIER : P R E S E R V E '_' U N I Q U E I D E N T I F I E R ;
PRINT : P R I N T ;
QUARTER : Q U A R T E R ;
READFILECONTENTS : R E A D F I L E C O N T E N T S ;
REAL_KW : R E A L ;
REMOTE_IRDB : R E M O T E '_' I R D B ;
REMOTE_STREAMABLE_IRDB : R E M O T E '_' S T R E A M A B L E '_' I R D B ;
REMOVE : R E M O V E ;
RENAME : R E N A M E ;
REORDER : R E O R D E R ;
REPLACE : R E P L A C E ;
RETURN : R E T U R N ;
REVERSE : R E V E R S E ;
RIGHT : R I G H T ;
ROUND : R O U N D ;
ROWCOUNT : R O W C O U N T ;
RTRIM : R T R I M ;
SAVE : S A V E ;
SAVETABLE : S A V E T A B L E ;
SCRIPTEXEC : S C R I P T E X E C ;
SECOND : S E C O N D ;
SET : S E T ;
SHRED : S H R E D ;
SIGN : S I G N ;
SIN : S I N ;
SINH : S I N H ;
SLEEP : S L E E P ;
SLURP : S L U R P ;
SMALLINT : S M A L L I N T ;
SQL : S Q L ;
SQLFILE : S Q L F I L E ;
SQLSERVER : S Q L S E R V E R ;
SQRT : S Q R T ;
STARTSWITH : S T A R T S W I T H ;
STEP : S T E P ;
STRING : S T R I N G ;
SUBSTRING : S U B S T R I N G ;
TABLE : T A B L E ;
TABLEEXISTS : T A B L E E X I S T S ;
TAN : T A N ;
TANH : T A N H ;
TEXT : T E X T ;
THEN : T H E N ;
TIMINGS : T I M I N G S ;
TINYINT : T I N Y I N T ;
TO : T O ;
TODAY : T O D A Y ;
TRIM : T R I M ;
TRUE : T R U E ;
TRUNC : T R U N C ;
TRUNCATE : T R U N C A T E ;
TRY : T R Y ;
UCASE : U C A S E ;
UNIQUEIDENTIFIER : U N I Q U E I D E N T I F I E R ;
UTCNOW : U T C N O W ;
VALUES : V A L U E S ;
VARCHAR : V A R C H A R ;
VAREXISTS : V A R E X I S T S ;
VECTOR : V E C T O R ;
VERIFY : V E R I F Y ;
WEEK : W E E K ;
WEEKDAY : W E E K D A Y ;
WHEN : W H E N ;
WHILE : W H I L E ;
YEAR : Y E A R ;

EQ : '=' ;
NEQ1 : '<>' ;
NEQ2 : '!=' ;
LTE : '<=' ;
LT : '<' ;
GTE : '>=' ;
GT : '>' ;
PLUS : '+' ;
MINUS : '-' ;
STAR : '*' ;
DIVIDE : '/' ;
PERCENT : '%' ;
LPAREN : '(' ;
RPAREN : ')' ;
COMMA : ',' ;
DOT : '.' ;
SEMI : ';' ;

// SQL text between braces, kept verbatim (the braces are removed). Braces
// inside it may nest one level ({fn ...}) or stand in quoted strings.
SQL_TEXT : '{' ( SQL_INNER_BRACES | SQL_QUOTED | ~[{}'] )* '}' { Text = Text.Substring(1, Text.Length - 2); } ;
fragment SQL_INNER_BRACES : '{' ( SQL_QUOTED | ~[{}'] )* '}' ;
fragment SQL_QUOTED : '\'' ~'\''* '\'' ;

STRING_LITERAL : '\'' ( ~'\'' | '\'\'' )* '\'' ;
DECIMAL_LITERAL : DEC_DIGIT+ ( '.' DEC_DIGIT* )? [mM] ;
REAL_LITERAL : DEC_DIGIT+ '.' DEC_DIGIT* EXPONENT?
             | '.' DEC_DIGIT+ EXPONENT?
             | DEC_DIGIT+ EXPONENT
             ;
INTEGER_LITERAL : DEC_DIGIT+ ;

AT_LABEL : '@' [a-zA-Z_0-9]+ ;
SB_LABEL : '[' ( ~']' | ']]' )* ']' { Text = Text.Substring(1, Text.Length - 2).Replace("]]", "]"); } ;
DQ_LABEL : '"' ( ~'"' | '""' )* '"' { Text = Text.Substring(1, Text.Length - 2).Replace("\"\"", "\""); } ;
TXT_LABEL : [a-zA-Z_] [a-zA-Z_0-9$#]* ;

LINE_COMMENT : '--' ~[\r\n]* -> skip ;
BLOCK_COMMENT : '/*' .*? '*/' -> skip ;
SPACE : [ \t\r\n\f]+ -> skip ;

fragment EXPONENT : [eE] [+-]? DEC_DIGIT+ ;
fragment DEC_DIGIT : [0-9] ;

fragment A : [aA] ; fragment B : [bB] ; fragment C : [cC] ; fragment D : [dD] ;
fragment E : [eE] ; fragment F : [fF] ; fragment G : [gG] ; fragment H : [hH] ;
fragment I : [iI] ; fragment J : [jJ] ; fragment K : [kK] ; fragment L : [lL] ;
fragment M : [mM] ; fragment N : [nN] ; fragment O : [oO] ; fragment P : [pP] ;
fragment Q : [qQ] ; fragment R : [rR] ; fragment S : [sS] ; fragment T : [tT] ;
fragment U : [uU] ; fragment V : [vV] ; fragment W : [wW] ; fragment X : [xX] ;
fragment Y : [yY] ; fragment Z : [zZ] ;
