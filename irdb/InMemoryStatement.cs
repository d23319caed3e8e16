/*
 * Represents one program statement as a tagged record. statementType says which payload field is
 * filled, and the other fields keep their defaults. InMemoryProgram's add methods fill it, and
 * typed getters return each payload. substituteVars replaces variables from a shared dictionary in
 * statements that hold expressions. getSelectStatement applies a row limit to a SELECT and wraps
 * multi-query lists when needed. ToString gives a short summary, and Clone copies the record for
 * another context.
 */
using System.Collections.Concurrent;

namespace irdb;

public class InMemoryStatement
{
    /// <summary>
    /// Decides which payload field is meaningful; reading a field that does not match this tag
    /// gives its default, which for reference fields is null.
    /// </summary>
    public StatementType statementType;
    public QueryList queryList;
    public InMemoryQuery query;
    public WithStatement withStatement;
    public SetStatement setStatement;
    public DeclareStatement declareStatement;
    public StoredProcedure storedProcedure;
    public StoredFunction storedFunction;
    public StoredView storedView;
    public ExecStatement execStatement;
    public ExecDynamicStatement execDynamicStatement;
    public IfStatement ifStatement;
    public TryCatchStatement tryCatchStatement;
    public WhileStatement whileStatement;
    public CreateTableStatement createTableStatement;
    public ColumnizeStatement columnizeStatement;
    public InsertStatement insertStatement;
    public ReturnStatement returnStatement;
    public PrintStatement printStatement;
    public CreateClusteredIndexStatement createClusteredIndexStatement;
    public AlterTableSetVolatileStatement alterTableSetVolatileStatement;
    /// <summary>
    /// Holds the object name for the four DROP statement types.
    /// </summary>
    public string param1;
    /// <summary>
    /// Shared by SET_QUERYLOG, SET_CALENDARWEEKRULE and SET_QUERYLIMIT for their integer argument.
    /// </summary>
    public int param_int;

    /// <summary>
    /// Summarises only the head of each statement, with " ....." standing in for bodies. It
    /// dereferences the payload that matches the tag, so that field must be set. A type with no
    /// case of its own, such as SET_QUERYLOG, prints its enum name.
    /// </summary>
    public override string ToString()
    {
        switch (statementType)
        {
            case StatementType.SELECT:
                return queryList.ToString();
            case StatementType.PRINT:
                return "PRINT " + printStatement.expression.ToString();
            case StatementType.SET:
                return "SET " + setStatement.variable + " = " + setStatement.expression.ToString();
            case StatementType.COLUMNIZE:
                return "COLUMNIZE " + columnizeStatement.tableName;
            case StatementType.BREAK:
                return "BREAK";
            case StatementType.CONTINUE:
                return "CONTINUE";
            case StatementType.CREATE_FUNCTION:
                return "CREATE FUNCTION " + storedFunction.functionName + " .....";
            case StatementType.CREATE_PROCEDURE:
                return "CREATE PROCEDURE " + storedProcedure.procedureName + " .....";
            case StatementType.CREATE_TABLE:
                return "CREATE TABLE " + createTableStatement.tableName + " .....";
            case StatementType.CREATE_VIEW:
                return "CREATE VIEW " + storedView.viewName + " .....";
            case StatementType.DECLARE:
                return "DECLARE " + declareStatement.variable + " " + declareStatement.dataType;
            case StatementType.DELETE:
                // DELETE and UPDATE show the first table of their query, index 0.
                return "DELETE FROM " + query.getTable(0) + " .....";
            case StatementType.CREATE_CLUSTERED_INDEX:
                return "CREATE CLUSTERED INDEX ON " + createClusteredIndexStatement.tableName + "(" +
                       createClusteredIndexStatement.fieldName + ")";
            case StatementType.UPDATE:
                return "UPDATE " + query.getTable(0) + " .....";
            case StatementType.INSERT:
                return "INSERT INTO " + insertStatement.tableName + " .....";
            case StatementType.IF:
                return "IF " + ifStatement.where.ToString() + " .....";
            case StatementType.WHILE:
                return "WHILE " + whileStatement.where.ToString() + " .....";
            case StatementType.DROP_FUNCTION:
                return "DROP FUNCTION " + getDropTableStatement();
            case StatementType.DROP_PROCEDURE:
                return "DROP PROCEDURE " + getDropTableStatement();
            case StatementType.DROPTABLE:
                return "DROP TABLE " + getDropTableStatement();
            case StatementType.DROP_VIEW:
                return "DROP VIEW " + getDropTableStatement();
            case StatementType.WITH:
                return "WITH " + withStatement.tableName + " AS " + withStatement.queryList.ToString();
            case StatementType.EXEC_DYNAMIC_PROCEDURE:
                return "EXEC (" + execDynamicStatement.expression.ToString() + ")";
            case StatementType.EXEC_PROCEDURE:
                return "EXEC " + execStatement.procedureName + " ......";
            case StatementType.TRY_CATCH:
                return "TRY ..... ";
            case StatementType.RETURN:
                return "RETURN";
            case StatementType.ALTER_TABLE_SET_VOLATILE:
                return "ALTER TABLE " + alterTableSetVolatileStatement.tableName + " SET VOLATILE " +
                       alterTableSetVolatileStatement.expression.ToString();
            default:
                return statementType.ToString();
        }
    }

    /// <summary>
    /// Returns null for a null source. Each payload is copied through its own Clone. IF, WHILE and
    /// TRY_CATCH also get the new context because they contain nested programs, while the stored
    /// procedure is cloned with a null argument. param1 and param_int are copied directly.
    /// </summary>
    public static InMemoryStatement? Clone(InMemoryStatement? source, InMemoryProgramContext? context)
    {
        if (source == null) return null;
        return new InMemoryStatement
        {
            statementType = source.statementType,
            queryList = QueryList.Clone(source.queryList),
            query = InMemoryQuery.Clone(source.query),
            withStatement = WithStatement.Clone(source.withStatement),
            setStatement = SetStatement.Clone(source.setStatement),
            declareStatement = DeclareStatement.Clone(source.declareStatement),
            storedProcedure = StoredProcedure.Clone(source.storedProcedure, null),
            storedFunction = StoredFunction.Clone(source.storedFunction),
            storedView = StoredView.Clone(source.storedView),
            execStatement = ExecStatement.Clone(source.execStatement),
            execDynamicStatement = ExecDynamicStatement.Clone(source.execDynamicStatement),
            ifStatement = IfStatement.Clone(source.ifStatement, context),
            whileStatement = WhileStatement.Clone(source.whileStatement, context),
            createTableStatement = CreateTableStatement.Clone(source.createTableStatement),
            columnizeStatement = ColumnizeStatement.Clone(source.columnizeStatement),
            insertStatement = InsertStatement.Clone(source.insertStatement),
            tryCatchStatement = TryCatchStatement.Clone(source.tryCatchStatement, context),
            returnStatement = ReturnStatement.Clone(source.returnStatement),
            printStatement = PrintStatement.Clone(source.printStatement),
            createClusteredIndexStatement = source.createClusteredIndexStatement,
            alterTableSetVolatileStatement = AlterTableSetVolatileStatement.Clone(source.alterTableSetVolatileStatement),
            param1 = source.param1,
            param_int = source.param_int
        };
    }

    public StatementType getStatementType()
    {
        return statementType;
    }

    /// <summary>
    /// A queryLimit of 0 returns the list untouched. With one query, the limit is set only if that
    /// query has no INTO target and no limit of its own. With several queries and no INTO target,
    /// the list is wrapped as SELECT * FROM the list, aliased limitWrapper, and the limit goes on
    /// the wrapper. A multi-query list with an INTO target comes back unchanged. Example: limit 100
    /// on a two-query list returns a new one-query list whose wrapper stops at 100 rows.
    /// </summary>
    public QueryList? getSelectStatement(int queryLimit)
    {
        if (queryLimit == 0) return queryList;

        if (queryList.getQueryCount() == 1)
        {
            var query = queryList.getQuery0();
            if (query.intoTable == null && !query.containLimit()) query.setEndLimit(queryLimit);
        }
        else if (queryList.getIntoTable() == null)
        {
            InMemoryQuery wrapperQuery = new();
            var selectStar = new Expression();
            selectStar.setSelectAll();
            SelectColumn selectColumn = new();
            selectColumn.setSimpleExpression(selectStar);
            wrapperQuery.addColumn(selectColumn);
            QueryTable queryTable = new();
            queryTable.setQueryList(queryList, "limitWrapper");
            wrapperQuery.addTable(queryTable);
            queryList.getQuery0().setNoCache();
            wrapperQuery.setEndLimit(queryLimit);
            QueryList result = new();
            result.addQuery(wrapperQuery);
            return result;
        }

        return queryList;
    }

    public InMemoryQuery getDeleteStatement()
    {
        return query;
    }

    public CreateClusteredIndexStatement getCreateClusteredIndexStatement()
    {
        return createClusteredIndexStatement;
    }

    public InMemoryQuery getUpdateStatement()
    {
        return query;
    }

    public ExecStatement getExecStatement()
    {
        return execStatement;
    }

    public WhileStatement getWhileStatement()
    {
        return whileStatement;
    }

    public AlterTableSetVolatileStatement? getAlterTableSetVolatileStatement()
    {
        return alterTableSetVolatileStatement;
    }

    public CreateTableStatement getCreateTableStatement()
    {
        return createTableStatement;
    }

    public IfStatement getIfStatement()
    {
        return ifStatement;
    }

    public PrintStatement getPrintStatement()
    {
        return printStatement;
    }

    public TryCatchStatement getTryCatchStatement()
    {
        return tryCatchStatement;
    }

    public ExecDynamicStatement getExecDynamicStatement()
    {
        return execDynamicStatement;
    }


    public InsertStatement getInsertStatement()
    {
        return insertStatement;
    }

    /// <summary>
    /// Serves all four DROP types, not only DROP TABLE, since each stores its name in param1.
    /// </summary>
    public string getDropTableStatement()
    {
        return param1;
    }

    public WithStatement getWithStatement()
    {
        return withStatement;
    }

    public SetStatement getSetStatement()
    {
        return setStatement;
    }

    public DeclareStatement getDeclareStatement()
    {
        return declareStatement;
    }

    public ReturnStatement getReturnStatement()
    {
        return returnStatement;
    }

    public ColumnizeStatement getColumnizeStatement()
    {
        return columnizeStatement;
    }

    /// <summary>
    /// Returns param_int whatever the type, so it also yields the calendar week rule or the query
    /// limit for those statements.
    /// </summary>
    public int getQueryLogSize()
    {
        return param_int;
    }

    /*
     * Substitutes the variables in the statements based on global variables from declare and set
     */
    public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context,
        ConcurrentDictionary<string, ImpVar> vars,
        out string error)
    {
        // Preset so that the default branch reports success with an empty message; each delegating
        // branch overwrites it with its payload's result.
        error = "";
        switch (statementType)
        {
            case StatementType.SELECT:
                return queryList.substituteVars(db, context, vars, out error);
            case StatementType.DELETE:
                return query.substituteVars(db, context, vars, out error);
            case StatementType.UPDATE:
                return query.substituteVars(db, context, vars, out error);
            case StatementType.WITH:
                // For WITH, only its query list is substituted; the WITH name is left as it is.
                return withStatement.queryList.substituteVars(db, context, vars, out error);
            case StatementType.SET:
                return setStatement.substituteVars(db, context, vars, out error);
            case StatementType.RETURN:
                return returnStatement.substituteVars(db, context, vars, out error);
            case StatementType.ALTER_TABLE_SET_VOLATILE:
                return alterTableSetVolatileStatement.substituteVars(db, context, vars, out error);
            // These types, and any type not listed, including IF and WHILE, succeed without
            // substitution here.
            case StatementType.SET_QUERYLOG:
            case StatementType.SET_CALENDARWEEKRULE:
            case StatementType.DECLARE:
            case StatementType.CREATE_PROCEDURE:
            case StatementType.DROP_PROCEDURE:
            case StatementType.CREATE_FUNCTION:
            case StatementType.DROP_FUNCTION:
            case StatementType.DROPTABLE:
            default:
                return true;
        }
    }

    public StoredProcedure getStoredProcedure()
    {
        return storedProcedure;
    }

    public StoredFunction getStoredFunction()
    {
        return storedFunction;
    }

    public StoredView getStoredView()
    {
        return storedView;
    }
}
