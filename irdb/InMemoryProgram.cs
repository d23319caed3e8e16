/*
 * Collects a parsed batch as an ordered list of statements. Each add method wraps its argument in
 * a new InMemoryStatement, tags it with a StatementType and appends it through addStatement, so
 * statements run in the order they were added. The program also keeps two pieces of bookkeeping.
 * containsDeclareOrSet becomes true on any DECLARE or SET, including one inside either branch of
 * an IF. tempdeclared remembers each DECLAREd name, so removeTemporaryDeclaredVariables can later
 * delete those names from a variables map and limit them to this batch or block. Clone rebuilds a
 * program statement by statement for a new context.
 */
namespace irdb;

public class InMemoryProgram
{
    /// <summary>
    /// Every add method appends here through addStatement, so list order is program order.
    /// </summary>
    public List<InMemoryStatement> statements = new();
    /// <summary>
    /// Copied by Clone. addSetQueryLimit does not write here; it stores its value in the new
    /// statement's param_int.
    /// </summary>
    public int queryLimit;
    /// <summary>
    /// Set by addSetStatement and addDeclareStatement, and raised by addIfStatement when either
    /// branch program has it set. Nothing in this class resets it to false.
    /// </summary>
    public bool containsDeclareOrSet;

    /// <summary>
    /// Names declared by this program, in declaration order and with repeats kept;
    /// removeTemporaryDeclaredVariables deletes exactly these keys.
    /// </summary>
    private List<string> tempdeclared = new();

    public bool masterProgram = true; // Master programs are the ones directly parsed from the user

    // Non-master programs are for example the bodies of IF/ELSE or WHILE statements
    public InMemoryProgramContext context;

    /// <summary>
    /// Only the context is taken here; statements are added afterwards through the add methods.
    /// </summary>
    public InMemoryProgram(InMemoryProgramContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Returns null for a null source. Otherwise it copies queryLimit, the declare/set flag and the
    /// declared-name list, then clones each statement with the new context so that nested IF, WHILE
    /// and TRY bodies are given it too.
    /// </summary>
    public static InMemoryProgram? Clone(InMemoryProgram? source, InMemoryProgramContext? context)
    {
        if (source == null) return null;
        InMemoryProgram program = new(context);
        program.queryLimit = source.queryLimit;
        program.containsDeclareOrSet = source.containsDeclareOrSet;
        // Copying the names means removeTemporaryDeclaredVariables on the clone removes the same
        // variables the source would.
        program.tempdeclared.AddRange(source.tempdeclared);
        foreach (var statement in source.statements) program.addStatement(InMemoryStatement.Clone(statement, context));

        return program;
    }

    /// <summary>
    /// Appends without checks or deduplication; every typed add method ends here.
    /// </summary>
    public void addStatement(InMemoryStatement statement)
    {
        statements.Add(statement);
    }

    /// <summary>
    /// DELETE and UPDATE both keep their work in the query field, and only statementType tells them
    /// apart.
    /// </summary>
    public void addDeleteStatement(InMemoryQuery query)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.DELETE;
        statement.query = query;
        addStatement(statement);
    }

    public void addUpdateStatement(InMemoryQuery query)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.UPDATE;
        statement.query = query;
        addStatement(statement);
    }

    /// <summary>
    /// A SELECT stores a whole QueryList rather than one query, so its parts stay together. The row
    /// limit is applied later by getSelectStatement.
    /// </summary>
    public void addSelectStatement(QueryList queryList)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.SELECT;
        statement.queryList = queryList;
        addStatement(statement);
    }

    public void addInsertStatement(InsertStatement insertStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.INSERT;
        statement.insertStatement = insertStatement;
        addStatement(statement);
    }

    public void addCreateClusteredIndexStatement(CreateClusteredIndexStatement createClusteredIndexStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.CREATE_CLUSTERED_INDEX;
        statement.createClusteredIndexStatement = createClusteredIndexStatement;
        addStatement(statement);
    }

    public void addColumnizeStatement(ColumnizeStatement columnizeStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.COLUMNIZE;
        statement.columnizeStatement = columnizeStatement;
        addStatement(statement);
    }

    public void addTryCatchStatement(TryCatchStatement tryCatchStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.TRY_CATCH;
        statement.tryCatchStatement = tryCatchStatement;
        addStatement(statement);
    }

    /// <summary>
    /// BREAKPOINT, BREAK and CONTINUE carry no payload; the type tag alone is their meaning.
    /// </summary>
    public void addBreakpointStatement()
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.BREAKPOINT;
        addStatement(statement);
    }

    public void addPrintStatement(PrintStatement printStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.PRINT;
        statement.printStatement = printStatement;
        addStatement(statement);
    }

    /// <summary>
    /// Drop statements store only the object name, in param1. getDropTableStatement returns it for
    /// table, procedure, function and view drops alike.
    /// </summary>
    public void addDropTableStatement(string tableName)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.DROPTABLE;
        statement.param1 = tableName;
        addStatement(statement);
    }

    public void addBreakStatement()
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.BREAK;
        addStatement(statement);
    }

    public void addContinueStatement()
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.CONTINUE;
        addStatement(statement);
    }

    public void addReturnStatement(ReturnStatement returnStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.RETURN;
        statement.returnStatement = returnStatement;
        addStatement(statement);
    }

    public void addCreateTableStatement(CreateTableStatement createTableStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.CREATE_TABLE;
        statement.createTableStatement = createTableStatement;
        addStatement(statement);
    }

    /// <summary>
    /// Besides recording the IF, this lifts containsDeclareOrSet from either branch into this
    /// program, skipping a null branch. Both branches must be fully built before this call, because
    /// a DECLARE added to a branch afterwards is not seen here.
    /// </summary>
    public void addIfStatement(IfStatement ifStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.IF;
        statement.ifStatement = ifStatement;
        if (ifStatement.trueProgram != null && ifStatement.trueProgram.containsDeclareOrSet) containsDeclareOrSet = true;
        if (ifStatement.falseProgram != null && ifStatement.falseProgram.containsDeclareOrSet)
            containsDeclareOrSet = true;
        addStatement(statement);
    }

    public void addWhileStatement(WhileStatement whileStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.WHILE;
        statement.whileStatement = whileStatement;
        addStatement(statement);
    }

    public void addDropProcedureStatement(string procedureName)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.DROP_PROCEDURE;
        statement.param1 = procedureName;
        addStatement(statement);
    }

    public void addDropFunctionStatement(string functionName)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.DROP_FUNCTION;
        statement.param1 = functionName;
        addStatement(statement);
    }

    public void addDropViewStatement(string viewName)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.DROP_VIEW;
        statement.param1 = viewName;
        addStatement(statement);
    }

    public void addExecStatement(ExecStatement execStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.EXEC_PROCEDURE;
        statement.execStatement = execStatement;
        addStatement(statement);
    }

    public void addExecDynamicStatement(ExecDynamicStatement execDynamicStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.EXEC_DYNAMIC_PROCEDURE;
        statement.execDynamicStatement = execDynamicStatement;
        addStatement(statement);
    }

    public void addWithStatement(WithStatement withStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.WITH;
        statement.withStatement = withStatement;
        addStatement(statement);
    }

    /// <summary>
    /// The flag is set after the statement is appended. Unlike DECLARE, a SET does not add to
    /// tempdeclared, so its target is not removed at the end of the block.
    /// </summary>
    public void addSetStatement(SetStatement setStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.SET;
        statement.setStatement = setStatement;
        addStatement(statement);
        containsDeclareOrSet = true;
    }

    /// <summary>
    /// The declared name is recorded so that removeTemporaryDeclaredVariables can take it out of
    /// the variables map when this batch or block ends.
    /// </summary>
    public void addDeclareStatement(DeclareStatement declareStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.DECLARE;
        statement.declareStatement = declareStatement;
        addStatement(statement);
        tempdeclared.Add(declareStatement.variable);
        containsDeclareOrSet = true;
    }

    /// <summary>
    /// SET_QUERYLOG, SET_CALENDARWEEKRULE and SET_QUERYLIMIT all keep their single integer in
    /// param_int; its range is not checked here.
    /// </summary>
    public void addSetQueryLog(int queryLogSize)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.SET_QUERYLOG;
        statement.param_int = queryLogSize;
        addStatement(statement);
    }

    public void addSetCalendarWeekRule(int calendarWeekRule)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.SET_CALENDARWEEKRULE;
        statement.param_int = calendarWeekRule;
        addStatement(statement);
    }

    public void addCreateProcedure(StoredProcedure procedure)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.CREATE_PROCEDURE;
        statement.storedProcedure = procedure;
        addStatement(statement);
    }

    public void addCreateFunction(StoredFunction function)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.CREATE_FUNCTION;
        statement.storedFunction = function;
        addStatement(statement);
    }

    public void addCreateView(StoredView view)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.CREATE_VIEW;
        statement.storedView = view;
        addStatement(statement);
    }

    public void addSetQueryLimit(int queryLimit)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.SET_QUERYLIMIT;
        statement.param_int = queryLimit;
        addStatement(statement);
    }

    public void addAlterTableSetVolatileStatement(AlterTableSetVolatileStatement alterTableSetVolatileStatement)
    {
        InMemoryStatement statement = new();
        statement.statementType = StatementType.ALTER_TABLE_SET_VOLATILE;
        statement.alterTableSetVolatileStatement = alterTableSetVolatileStatement;
        addStatement(statement);
    }

    /*
     * We remove the declare variables created on this batch (or block of code)
     */
    public void removeTemporaryDeclaredVariables(Dictionary<string, ImpVar>? variables)
    {
        // A null map is ignored. Removing a name that is not in the map does nothing, so repeated
        // or already-removed names are harmless. Example: after DECLARE @a and DECLARE @b, both
        // keys are removed, and variables added by outer code stay.
        if (variables != null)
            foreach (var tempVariable in tempdeclared)
                variables.Remove(tempVariable);
    }
}
