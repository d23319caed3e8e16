/*
 * Holds the metadata the engine keeps for stored procedures, stored functions and stored views,
 * and persists each kind by writing its name and source text into a two- or three-column string
 * table and later running that text again through the database's execute method. Parameters are
 * kept as parallel lists of names, types and default expressions plus a case-insensitive
 * name-to-position map, from which fresh variable dictionaries are declared for each run. Stored
 * functions can also build a CacheableFunctionRun key from their current argument values, and
 * CacheableFunctionResult holds the table, error and task for one run. Views cache their output
 * schema and carry a declaration number, so reloads happen in creation order. Two helper classes
 * add up numeric sets or the array entries picked out by a bitmap.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace irdb
{
/// <summary>
/// One declared parameter of a procedure, with its name, type and default value.
/// </summary>
public class StoredProcedureParam
{
    public string variableName;
    public ImpDataTypes varType;
    public Expression defaultValue;

    public StoredProcedureParam(string variableName, ImpDataTypes varType, Expression exp)
    {
        this.variableName = variableName;
        this.varType = varType;
        // A missing default becomes an explicit NULL expression, so defaultValue is never null
        // after construction.
        if (exp == null)
        {
            exp = new Expression();
            exp.setNull();
        }

        defaultValue = exp;
    }
}

/// <summary>
/// A stored procedure: its name, the full text it was created from, its body text, its compiled
/// program and its declared parameters.
/// </summary>
public class StoredProcedure
{
    // save procedure to a db file
    public static string spTableSaveName = "system_stored_procedures";

    public string procedureName, procedureText, bodyText;

    // major subcomponents:
    public InMemoryProgram program;

    /// <summary>
    /// Set by setBodyText when the body contains '#' and never cleared afterwards; nothing in this
    /// class reads it.
    /// </summary>
    public bool couldContainTempTables;

    // function parameters
    public List<string> variableNames = new List<string>();
    /// <summary>
    /// variableNames, varTypes and defaultValues are parallel: index x in each describes the same
    /// parameter, in declaration order.
    /// </summary>
    public List<ImpDataTypes> varTypes = new List<ImpDataTypes>();
    public List<Expression> defaultValues = new List<Expression>();

    public Dictionary<string, int> varDictionary =
        new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

    public StoredProcedure()
    {
    }

    /// <summary>
    /// Builds a copy with its own program (cloned against the given context) and its own cloned
    /// default expressions; a null source gives null.
    /// </summary>
    public static StoredProcedure Clone(StoredProcedure source, InMemoryProgramContext context)
    {
        if (source == null)
            return null;
        StoredProcedure target = new StoredProcedure();
        target.setProcedure(source.procedureName, InMemoryProgram.Clone(source.program, context));
        target.procedureText = source.procedureText;
        target.bodyText = source.bodyText;
        target.couldContainTempTables = source.couldContainTempTables;
        // Parameters are re-added through addVariable, so the clone's name map is rebuilt with the
        // same positions as the source.
        for (int x = 0; x < source.getVarCount(); x++)
            target.addVariable(source.variableNames[x], source.varTypes[x], Expression.Clone(source.defaultValues[x]));
        return target;
    }

    public int getVarCount()
    {
        return variableNames.Count;
    }

    public void setProcedure(string procedureName, InMemoryProgram program)
    {
        this.procedureName = procedureName;
        this.program = program;
    }

    /// <summary>
    /// Also flags possible temp tables: any '#' at an index above zero sets couldContainTempTables,
    /// and a body without one leaves the flag as it was.
    /// </summary>
    public void setBodyText(string bodyText)
    {
        this.bodyText = bodyText;
        if (bodyText.IndexOf('#') > 0)
            couldContainTempTables = true;
    }

    public void setProgText(string progText)
    {
        procedureText = progText;
    }

    /// <summary>
    /// Appends one parameter at the end of the parallel lists and records its index; the first call
    /// gets 0, the second 1, and so on.
    /// </summary>
    public void addVariable(string variableName, ImpDataTypes varType, Expression defaultValue)
    {
        int pos = variableNames.Count;
        variableNames.Add(variableName);
        varTypes.Add(varType);
        // A null default is stored as an explicit NULL expression, matching StoredProcedureParam.
        if (defaultValue == null)
        {
            defaultValue = new Expression();
            defaultValue.setNull();
        }

        defaultValues.Add(defaultValue);
        // Dictionary.Add throws when the name is already present, ignoring case, so adding "a" and
        // then "A" fails at this step.
        varDictionary.Add(variableName, pos);
    }

    /// <summary>
    /// Returns a new case-insensitive variable set with each parameter declared by its type, so
    /// each call gives a separate scope that later assignments do not share.
    /// </summary>
    public ConcurrentDictionary<string, ImpVar> getVars()
    {
        ConcurrentDictionary<string, ImpVar> vars = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
        for (int x = 0; x < variableNames.Count; x++)
            ImpVarUtil.declare(vars, variableNames[x], varTypes[x]);
        return vars;
    }

    /// <summary>
    /// Builds the save table for every procedure in db.storedProcedures: one row per procedure,
    /// holding the dictionary key in procedure_name and the full procedure text in function.
    /// </summary>
    public static InMemoryTable generateIT(InMemoryDatabase db)
    {
        InMemoryTable savedTable = new InMemoryTable();
        string tableName = spTableSaveName;

        // deal with the names
        InMemoryColumn<string> colNames = new InMemoryColumn<string>();
        colNames.setDataType("System.String");
        colNames.setTableName(tableName);
        // The column is added at the current column count, so procedure_name lands at position 0
        // and function at position 1.
        savedTable.addColumn("procedure_name", "System.String", colNames, savedTable.getColumnCount());

        // args:
        InMemoryColumn<string> functionBody = new InMemoryColumn<string>();
        functionBody.setDataType("System.String");
        functionBody.setTableName(tableName);
        savedTable.addColumn("function", "System.String", functionBody, savedTable.getColumnCount());

        // Both columns get one value per loop pass, so they always have equal row counts.
        foreach (KeyValuePair<string, StoredProcedure> kw in db.storedProcedures)
        {
            colNames.Add(kw.Key);
            functionBody.Add(kw.Value.procedureText);
        }

        savedTable.compileTable();
        // The table's row count is taken from the name column after the loop; an empty procedure
        // set gives a table with zero rows.
        savedTable.rowCount = colNames.getRowCount();
        savedTable.setTableName(tableName);

        return savedTable;
    }

    /// <summary>
    /// Reloads procedures from a table made by generateIT by running each stored text again through
    /// db.execute, in row order.
    /// </summary>
    public static void populateProcedures(InMemoryDatabase db, InMemoryTable savedTable, CancellationToken token)
    {
        InMemoryColumn<string> cnames = (InMemoryColumn<string>)savedTable.getColumn("procedure_name");
        InMemoryColumn<string> cbody = (InMemoryColumn<string>)savedTable.getColumn("function");

        // A table that lacks either named column as a string column is ignored and nothing is
        // loaded.
        if (cnames == null || cbody == null)
            return;
        for (int n = 0; n < savedTable.rowCount; n++)
        {
            string procName = cnames.getValue(n);
            string progText = cbody.getValue(n);
            string errors = "", debugHelp = "";
            // The saved text is run as a whole statement; it is the full procedure text, not only
            // the body.
            db.execute(progText, out errors, out debugHelp, token);
            // A failing row is logged and skipped, and the loop carries on with the next row, so
            // one broken procedure does not stop the others from loading.
            if (errors.Length > 0)
            {
                ConLogger.WriteLine("Skiping Adding Stored Procedure " + procName + " as the following error was generated loading");
                ConLogger.WriteLine(errors);
            }
        }
    }
}

/// <summary>
/// A function name and its argument expressions in call order.
/// </summary>
public class FunctionCall
{
    public string functionName;
    public List<Expression> functionParameters;

    /// <summary>
    /// The copy has its own argument list but holds the same Expression objects as the source,
    /// since the loop adds the existing references.
    /// </summary>
    public static FunctionCall Clone(FunctionCall source)
    {
        if (source == null)
            return null;
        FunctionCall target = new FunctionCall();
        target.functionName = source.functionName;
        target.functionParameters = new List<Expression>();
        foreach (Expression exp in source.functionParameters)
            target.functionParameters.Add(exp);
        return target;
    }

    public void setFunctionName(string functionName)
    {
        this.functionName = functionName;
    }

    /// <summary>
    /// Creates the argument list on first use, so a call with no arguments keeps a null list.
    /// </summary>
    public void addFunctionExp(Expression exp)
    {
        if (functionParameters == null)
            functionParameters = new List<Expression>();
        functionParameters.Add(exp);
    }
}

/// <summary>
/// Result record for one cached function run: the output table, any error text, the run's Task and
/// its start time.
/// </summary>
public class CacheableFunctionResult
{
    public InMemoryTable result;
    public string error;
    /// <summary>
    /// Taken in UTC when the object is created, not when the task starts.
    /// </summary>
    public DateTime startTime = DateTime.UtcNow;
    public Task runningTask;
}

/// <summary>
/// Cache key for one function run: the function name plus its argument values in parameter order,
/// compared by value rather than by reference.
/// </summary>
public class CacheableFunctionRun : IEquatable<CacheableFunctionRun>
{
    public string functionName;
    public List<ImpVar> parameters = new List<ImpVar>();

    public CacheableFunctionRun(string functionName, List<ImpVar> parameters)
    {
        this.functionName = functionName;
        this.parameters = parameters;
    }

    public override bool Equals(object that)
    {
        if (that == null)
            return false;
        // The cast assumes the other object is a CacheableFunctionRun; any non-null object is
        // passed to the typed overload.
        return Equals((CacheableFunctionRun)that);
    }

    /// <summary>
    /// Two runs match when their names are equal ignoring case, they have the same number of
    /// arguments, and each pair of arguments matches by the rules below.
    /// </summary>
    public bool Equals(CacheableFunctionRun that)
    {
        if (string.Compare(functionName, that.functionName, StringComparison.OrdinalIgnoreCase) != 0)
            return false;
        if (parameters.Count != that.parameters.Count)
            return false;
        for (int x = 0; x < parameters.Count; x++)
        {
            ImpVar first = parameters[x];
            ImpVar second = that.parameters[x];
            // Two NULL arguments count as equal, so this block runs only when at least one side
            // has a value.
            if (!(first.isNull() && second.isNull()))
            {
                // Exactly one NULL is a mismatch, which keeps NULL apart from any value whose text
                // might compare equal.
                if (first.isNull() || second.isNull())
                    return false;
                // Values are compared by their string form, ignoring case: with arguments "ABC"
                // and "abc" the two runs are treated as the same.
                if (string.Compare(first.getValue().ToString(), second.getValue().ToString(), StringComparison.OrdinalIgnoreCase) != 0)
                    return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Both operators call Equals on the left operand, so the left side must not be null.
    /// </summary>
    public static bool operator ==(CacheableFunctionRun lhs, CacheableFunctionRun rhs)
    {
        return lhs.Equals(rhs);
    }

    public static bool operator !=(CacheableFunctionRun lhs, CacheableFunctionRun rhs)
    {
        return !lhs.Equals(rhs);
    }

    public override int GetHashCode()
    {
        // Starts from the name's hash times 39213 plus the argument count, then folds in each
        // argument with a factor of 31, so argument order changes the result.
        int hash = functionName.GetHashCode() * 39213 + parameters.Count.GetHashCode();
        foreach (ImpVar v in parameters)
            hash = hash * 31 + (v.isNull() ? true.GetHashCode() : v.getValue().GetHashCode());
        return hash;
    }

    /// <summary>
    /// Produces the name, a space, then the arguments separated by commas; for name f with
    /// arguments 1, NULL and 3 this gives "f 1,NULL,3".
    /// </summary>
    public override string ToString()
    {
        System.Text.StringBuilder outputText = new System.Text.StringBuilder();
        outputText.Append(functionName);
        // The space is written only when there are arguments, so a call with none prints just the
        // name.
        if (parameters.Count > 0)
            outputText.Append(" ");
        int count = 0;
        foreach (ImpVar v in parameters)
        {
            if (v.isNull())
                outputText.Append("NULL");
            else
                outputText.Append(v.getValue().ToString());
            count++;
            // The comma goes after every argument except the last, by counting how many have been
            // written so far.
            if (count != parameters.Count)
                outputText.Append(",");
        }

        return outputText.ToString();
    }
}

/// <summary>
/// A stored function: its name, source text, parsed query list or program, return type or output
/// table columns, parameters and caching flag.
/// </summary>
public class StoredFunction
{
    // save functions to a db file
    public static string sfTableSaveName = "system_stored_functions";

    public string functionName, functionText, bodyText;

    /// <summary>
    /// Adds one declared column to the function's own output table; containsOutputColumn consults
    /// this table for functions that are not inline table-valued.
    /// </summary>
    public void addColumn(string columnName, string datatype, Expression defaultValue, int width)
    {
        table.addColumnDotNet(columnName, datatype, defaultValue, width);
    }

    public QueryList queryList;
    public bool couldContainTempTables;

    /// <summary>
    /// Only ever turned on, by setCacheWhileRunning, and copied by Clone; nothing in this class
    /// reads it.
    /// </summary>
    public bool cacheWhileRunning;

    // function return type
    public ImpDataTypes returnType = ImpDataTypes.DOUBLE;

    /// <summary>
    /// Selects which source describes the output: for INLINE_TABLE_VALUE the query list, otherwise
    /// the declared table.
    /// </summary>
    public StoredFunctionType sft;

    // function parameters
    public List<string> variableNames = new List<string>();
    public List<ImpDataTypes> varTypes = new List<ImpDataTypes>();
    public List<Expression> defaultValues = new List<Expression>();

    /// <summary>
    /// Maps a parameter name to its position in the parallel lists, ignoring case, in the same way
    /// as for procedures.
    /// </summary>
    public Dictionary<string, int> varDictionary =
        new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

    // major subcomponents:
    public InMemoryProgram program;

    /// <summary>
    /// Starts out as an empty table, so containsOutputColumn works even before any column is
    /// declared.
    /// </summary>
    public InMemoryTable table = new InMemoryTable();

    public string tableName;

    public string outputTableName;

    public StoredFunction()
    {
    }

    public void setCacheWhileRunning()
    {
        cacheWhileRunning = true;
    }

    /// <summary>
    /// Copies the function with cloned query list, defaults and output table; program and sft are
    /// assigned as they are, not cloned.
    /// </summary>
    public static StoredFunction Clone(StoredFunction source)
    {
        if (source == null)
            return null;
        StoredFunction target = new StoredFunction();
        target.functionText = source.functionText;
        target.functionName = source.functionName;
        target.cacheWhileRunning = source.cacheWhileRunning;
        target.couldContainTempTables = source.couldContainTempTables;
        target.program = source.program;
        target.queryList = QueryList.Clone(source.queryList);
        target.returnType = source.returnType;
        // Parameters are re-added in order, which rebuilds varDictionary with matching positions.
        for (int x = 0; x < source.getVarCount(); x++)
            target.addVariable(source.variableNames[x], source.varTypes[x], Expression.Clone(source.defaultValues[x]));
        target.sft = source.sft;
        target.tableName = source.tableName;
        target.bodyText = source.bodyText;
        target.outputTableName = source.outputTableName;
        InMemoryTable sourceTable = InMemoryTable.Clone(source.table);
        target.table = sourceTable;
        return target;
    }

    /// <summary>
    /// Answers whether the function's output has a column with the given name, using the query list
    /// for inline table-valued functions and the declared table for any other type.
    /// </summary>
    public bool containsOutputColumn(string fieldName)
    {
        if (sft == StoredFunctionType.INLINE_TABLE_VALUE)
            return queryList.containsOutputColumn(fieldName);
        else
        {
            return table.getColumn(fieldName) != null;
        }
    }

    public int getVarCount()
    {
        return variableNames.Count;
    }

    public void setFunction(string functionName, QueryList queryList)
    {
        this.functionName = functionName;
        this.queryList = queryList;
    }

    public void setOuputTableName(string outputTableName)
    {
        this.outputTableName = outputTableName;
    }

    public void setFunctionName(string functionName)
    {
        this.functionName = functionName;
    }

    public void setQueryLIst(QueryList queryList)
    {
        this.queryList = queryList;
    }

    /// <summary>
    /// Sets couldContainTempTables when the body has a '#' past its first character; the flag is
    /// never reset here.
    /// </summary>
    public void setBodyText(string bodyText)
    {
        this.bodyText = bodyText;
        if (bodyText.IndexOf('#') > 0)
            couldContainTempTables = true;
    }

    public void setProgText(string progText)
    {
        functionText = progText;
    }

    public void setProgram(InMemoryProgram program)
    {
        this.program = program;
    }

    public void setFunctionType(StoredFunctionType sft)
    {
        this.sft = sft;
    }

    public void setScalarReturnType(ImpDataTypes returnType)
    {
        this.returnType = returnType;
    }

    /// <summary>
    /// Appends a parameter to the parallel lists; a null default becomes a NULL expression, and a
    /// name already present, ignoring case, makes Dictionary.Add throw.
    /// </summary>
    public void addVariable(string variableName, ImpDataTypes varType, Expression defaultValue)
    {
        int pos = variableNames.Count;
        variableNames.Add(variableName);
        varTypes.Add(varType);
        if (defaultValue == null)
        {
            defaultValue = new Expression();
            defaultValue.setNull();
        }

        defaultValues.Add(defaultValue);
        varDictionary.Add(variableName, pos);
    }

    /// <summary>
    /// Binds call arguments to parameters by position: it builds a fresh scope with getVars and
    /// assigns each parameter with a SetStatement evaluated against the caller's inputVars. It
    /// returns false with the error at the first failed assignment; outputVar still holds any
    /// parameters set before that.
    /// </summary>
    public bool substituteVars(InMemoryDatabase db, ConcurrentDictionary<string, ImpVar> inputVars, List<Expression> values, out string error, out ConcurrentDictionary<string, ImpVar> outputVar, CancellationToken token)
    {
        outputVar = getVars();
        error = "";
        for (var x = 0; x < variableNames.Count; x++)
        {
            Expression substData = null;
            // Missing trailing arguments fall back to a clone of the stored default: with
            // parameters (a, b) and one value, a gets that value and b its default. Values beyond
            // the parameter count are never read.
            if (x >= values.Count)
                substData = Expression.Clone(defaultValues[x]);
            else
                substData = values[x];
            // The default is cloned before use, while supplied arguments are used as given.
            SetStatement ss = new SetStatement(variableNames[x], substData);
            string dataType = null;
            // The target is the freshly declared variable in outputVar, while expressions are
            // resolved in inputVars, so one argument cannot see another parameter of the same
            // call.
            if (!ss.execute(db, inputVars, out error, out dataType, outputVar[variableNames[x]], token))
                return false;
        }

        return true;
    }

    public ConcurrentDictionary<string, ImpVar> getVars()
    {
        ConcurrentDictionary<string, ImpVar> vars = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
        for (int x = 0; x < variableNames.Count; x++)
            ImpVarUtil.declare(vars, variableNames[x], varTypes[x]);
        return vars;
    }

    /// <summary>
    /// Builds the cache key for a call from the bound parameter values, in declaration order,
    /// cloning each value so later changes to the scope do not alter the key.
    /// </summary>
    public CacheableFunctionRun getCacheableFunctionRun(ConcurrentDictionary<string, ImpVar> parameters)
    {
        List<ImpVar> params_ = new List<ImpVar>();
        for (int x = 0; x < variableNames.Count; x++)
        {
            string varName = variableNames[x];
            // A parameter absent from the dictionary is given a NULL of its declared type, so the
            // key always has one entry per declared parameter.
            if (parameters.ContainsKey(varName))
                params_.Add(parameters[varName].Clone());
            else
            {
                // If the parameter is missing from the list, the default is null
                ImpVar field = ImpVarUtil.declare(varTypes[x]);
                field.setNull(true);
                params_.Add(field);
            }
        }

        return new CacheableFunctionRun(functionName, params_);
    }

    /// <summary>
    /// Builds the save table for every function in db.storedFunctions, with the key in
    /// function_name and the full function text in function.
    /// </summary>
    public static InMemoryTable generateIT(InMemoryDatabase db)
    {
        InMemoryTable savedTable = new InMemoryTable();
        string tableName = sfTableSaveName;

        // deal with the names
        InMemoryColumn<string> colNames = new InMemoryColumn<string>();
        colNames.setDataType("System.String");
        colNames.setTableName(tableName);
        savedTable.addColumn("function_name", "System.String", colNames, savedTable.getColumnCount());

        // args:
        InMemoryColumn<string> functionBody = new InMemoryColumn<string>();
        functionBody.setDataType("System.String");
        functionBody.setTableName(tableName);
        savedTable.addColumn("function", "System.String", functionBody, savedTable.getColumnCount());

        foreach (KeyValuePair<string, StoredFunction> kw in db.storedFunctions)
        {
            colNames.Add(kw.Key);
            functionBody.Add(kw.Value.functionText);
        }

        // Here the row count is set before compileTable, while the procedure version sets it
        // after.
        savedTable.rowCount = colNames.getRowCount();
        savedTable.compileTable();
        savedTable.setTableName(tableName);

        return savedTable;
    }

    /// <summary>
    /// Reloads functions by running each saved text through db.execute in row order, logging and
    /// skipping any that fail.
    /// </summary>
    public static void populateFunctions(InMemoryDatabase db, InMemoryTable savedTable, CancellationToken token)
    {
        InMemoryColumn<string> cnames = (InMemoryColumn<string>)savedTable.getColumn("function_name");
        InMemoryColumn<string> cbody = (InMemoryColumn<string>)savedTable.getColumn("function");
        // A table without both expected string columns loads nothing.
        if (cnames == null || cbody == null)
            return;
        for (int n = 0; n < savedTable.rowCount; n++)
        {
            string funcName = cnames.getValue(n);
            string progText = cbody.getValue(n);
            string errors = "", debugHelp = "";
            db.execute(progText, out errors, out debugHelp, token);
            if (errors.Length > 0)
            {
                ConLogger.WriteLine("Skiping Adding Stored Function " + funcName + " as the following error was generated loading");
                ConLogger.WriteLine(errors);
            }
        }
    }
}

/// <summary>
/// A stored view: name, source text, parsed query list, partition flag, a cached output schema and
/// a process-wide declaration number used to order reloads.
/// </summary>
public class StoredView
{
    // save views to a db file
    public static string viewTableSaveName = "system_stored_views";

    public string viewName, viewText;

    /// <summary>
    /// Set by setPartitioned; makes getSchemaTable take its schema from generatePAQOutputFormat
    /// rather than preparing the query.
    /// </summary>
    public bool partitioned;
    public QueryList queryList;

    // implements a hard cache
    private InMemoryTable schemaTable;

    // used to order stored views so that they can be reloaded in declaration order
    // every view will require every other view be declared before it.
    private long declaredOrder = -1L;
    /// <summary>
    /// Shared by all instances and advanced atomically, so each new view gets a higher number than
    /// any view made before it in the process.
    /// </summary>
    private static long declarationCounter = 0L;

    public StoredView()
    {
        // Interlocked.Increment returns the new value, so the first view gets 1, the next 2, and
        // so on, even when views are built on several threads.
        this.declaredOrder = Interlocked.Increment(ref declarationCounter);
    }

    /// <summary>
    /// The copy carries the source's declaredOrder, replacing the fresh number its constructor
    /// took, so it sorts in the original's place.
    /// </summary>
    public static StoredView Clone(StoredView source)
    {
        if (source == null)
            return null;
        StoredView target = new StoredView();
        target.viewName = source.viewName;
        target.viewText = source.viewText;
        target.partitioned = source.partitioned;
        target.queryList = QueryList.Clone(source.queryList);
        target.declaredOrder = source.declaredOrder;

        return target;
    }

    public void setQueryList(QueryList queryList)
    {
        this.queryList = queryList;
    }

    public void setPartitioned()
    {
        partitioned = true;
    }

    public void setViewText(string viewText)
    {
        this.viewText = viewText;
    }

    public void setViewName(string viewName)
    {
        this.viewName = viewName;
    }

    /// <summary>
    /// Returns the view's output schema and stores it on the first call, so later calls return the
    /// same table without running any query.
    /// </summary>
    public InMemoryTable getSchemaTable(InMemoryDatabase db, out string errors, out string debugText, CancellationToken token)
    {
        debugText = "";
        errors = "";
        // as nothing can change about a view after it has been created or dropped, its schema never needs to be regenerated.
        if (schemaTable != null)
            return schemaTable;

        // Partitioned views get their schema from generatePAQOutputFormat and return straight
        // after it; errors from it are passed back in the out parameter.
        if (partitioned)
        {
            schemaTable = queryList.generatePAQOutputFormat(db, out errors);
            return schemaTable;
        }

        // The view's queries are cloned before substituteViews replaces view references with the
        // stored views, so that rewrite is made on the copy.
        QueryList ql = QueryList.Clone(queryList);
        ql.substituteViews(db.storedViews);
        PreparedQuery pq = new PreparedQuery(ql, 0);
        errors = "";
        if (pq == null)
        {
            errors = "Could not parse SQL for Prepared Statement";
            return null;
        }

        // On error the caller receives null, while the value just returned is still kept in
        // schemaTable for later calls.
        schemaTable = pq.generateOutputFormat(db, out errors, out debugText, token);
        if (errors.Length > 0)
        {
            return null;
        }

        return schemaTable;
    }

    // Check that partitioned views meet requirements not checked by the parser
    // Returns true if the view is valid, false otherwise
    public bool enforcePartitionLogic(InMemoryDatabase db, InMemoryTable schemaTable, out string errorsOutput)
    {
        // Each rule below returns at its first failure with one message, so only the first problem
        // found is reported.
        errorsOutput = "";
        List<InMemoryQuery> queries = queryList.getQueries();
        // An empty query list fails; a single query passes this step, and two or more must be
        // joined by UNION ALL.
        if (queries.Count == 0)
        {
            errorsOutput = "A Partitioned View needs at least one table";
            return false;
        }

        if (queries.Count > 1 && queryList.setOp != SetOperation.UNION_ALL)
        {
            errorsOutput = "A Partitioned View can only use UNION ALL between its individual Tables";
            return false;
        }

        InMemoryQuery query;
        foreach (InMemoryQuery q in queries)
        {
            // Each query is cloned, so handleSelectAllNodes and the other calls below act on the
            // copy.
            query = InMemoryQuery.Clone(q);

            if (query.isDistinct())
            {
                errorsOutput = "A Partitioned View cannot contain a distinct query.";
                return false;
            }

            if (query.isAggregative())
            {
                errorsOutput = "A Partitioned View cannot contain an aggregate query.";
                return false;
            }

            if (query.getGroupBy().Count > 0)
            {
                errorsOutput = "A Partitioned View cannot contain an group by.";
                return false;
            }

            // each query has only one table in the from clause (need a bit more specific checking for simple table name)
            if (query.tables.Count != 1)
            {
                errorsOutput = "Each Query in a Partitoned view can only reference one table only.";
                return false;
            }

            if (query.getWhere() != null)
            {
                errorsOutput = "Queries in a partitioned view cannot contain a where clause.";
                return false;
            }

            if (query.containLimit())
            {
                errorsOutput = "Queries in a partitioned view cannot contain a limit.";
                return false;
            }

            // the number of output columns for each query must be the same
            query.handleSelectAllNodes(db);
            // After star columns are expanded, each query must produce as many columns as the view
            // schema; for a schema of 3 columns, a query yielding 4 fails here.
            if (query.getColumnCount() != schemaTable.getColumnCount())
            {
                errorsOutput = "Each table in a Partitioned View must contain the same number of columns.";
                return false;
            }

            // Only the first table is checked, which is enough because each query was already held
            // to exactly one table.
            if (query.getTables()[0].getQueryTableType() != QueryTableType.TABLE)
            {
                errorsOutput = "Queries in a Partitioned View must reference a specific table, and cannot contain subqueries or functions.";
                return false;
            }

            // Column c of every query is matched against column c of the schema, so the same field
            // name must sit at the same position in each query.
            for (int c = 0; c < schemaTable.getColumnCount(); c++)
            {
                string schemaColName = schemaTable.getColumn(c).getColumnName();
                SelectColumn column = query.getColumn(c);
                if (column == null)
                {
                    errorsOutput = "Could not find matching column in position " + (c + 1) + " in subquery in Partioned View";
                    return false;
                }

                // Every column must be a plain table field with no window clause, which lets the
                // following name checks read the field straight from the expression.
                if (!column.isDBField())
                {
                    errorsOutput = "Can only contain simple table field expressions in Partitioned View.";
                    return false;
                }

                if (column.containsOver())
                {
                    errorsOutput = "Columns cannot contain an Over Clause in Partitioned View.";
                    return false;
                }

                // this check together with  the previous ensures the fields are in the same order
                // in each query and in the same order in the view table
                if (string.Compare(column.getOutputName(), schemaColName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    errorsOutput = "Field " + column.getOutputName() + " has a different name from column " + schemaColName + " in query in Partitioned View. They should match";
                    return false;
                }

                // the output name check isn't enough because in a subquery, the output name of column x could actually be something like "asdf" from another table
                QueryField qf = column.getExpression().getQueryField();
                if (qf == null)
                {
                    errorsOutput = "Was not expecting a null Query Field in Paritioned Ciew";
                    return false;
                }

                // The underlying field name must also equal the schema column name, ignoring case,
                // so an aliased field like "x AS id" is caught even when its output name matches.
                if (string.Compare(qf.field, schemaColName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    errorsOutput = "Field " + qf.field + " has a different name from column " + schemaColName + " in query in Partitioned View. They should match.";
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Builds the save table for all views, sorted by declaration order so that populateViews
    /// recreates each view after the views it was declared after.
    /// </summary>
    public static InMemoryTable generateIT(InMemoryDatabase db)
    {
        InMemoryTable savedTable = new InMemoryTable();
        string tableName = viewTableSaveName;

        // deal with the names
        InMemoryColumn<string> colNames = new InMemoryColumn<string>();
        colNames.setDataType("System.String");
        colNames.setTableName(tableName);
        savedTable.addColumn("view_name", "System.String", colNames, savedTable.getColumnCount());

        // functions:
        InMemoryColumn<string> functionBody = new InMemoryColumn<string>();
        functionBody.setDataType("System.String");
        functionBody.setTableName(tableName);
        savedTable.addColumn("view", "System.String", functionBody, savedTable.getColumnCount());

        // hidden column to store the order those views have been declared in
        // this is to enable reload them in an order where no view depends on another view that follows it
        // the other optoion is to write a graph library and use a depenency graph
        InMemoryColumn<long> creationOrder = new InMemoryColumn<long>();
        creationOrder.setDataType("System.Int64");
        creationOrder.setTableName(tableName);
        creationOrder.setHidden(true);
        // creation_order is added hidden and is the third column, at position 2.
        savedTable.addColumn("creation_order", "System.Int64", creationOrder, savedTable.getColumnCount());

        foreach (KeyValuePair<string, StoredView> kw in db.storedViews)
        {
            colNames.Add(kw.Key);
            functionBody.Add(kw.Value.viewText);
            // The declaration number is saved with each row so the order survives a save and
            // reload.
            creationOrder.Add(kw.Value.declaredOrder);
        }

        savedTable.rowCount = colNames.getRowCount();
        savedTable.compileTable();

        OrderField of = new OrderField();
        // Position 2 is the creation_order column added above, so rows come out in ascending
        // declaration number, for example 3, 7, 12, whatever their names.
        of.colPosition = 2; // sort it by the creation order, not the name order
        of.dir = OrderDir.ASC;
        List<OrderField> ofl = new List<OrderField>();
        ofl.Add(of);
        savedTable.sortTable(ofl);

        savedTable.setTableName(tableName);

        return savedTable;
    }

    /// <summary>
    /// Reloads views by running each saved text in table row order, which is the sorted creation
    /// order when the table came from generateIT.
    /// </summary>
    public static void populateViews(InMemoryDatabase db, InMemoryTable savedTable, CancellationToken token)
    {
        InMemoryColumn<string> cnames = (InMemoryColumn<string>)savedTable.getColumn("view_name");
        InMemoryColumn<string> cbody = (InMemoryColumn<string>)savedTable.getColumn("view");
        if (cnames == null || cbody == null)
            return;
        for (int n = 0; n < savedTable.rowCount; n++)
        {
            string viewName = cnames.getValue(n);
            string progText = cbody.getValue(n);
            string errors = "", debugHelp = "";
            // A view that fails to load is logged and skipped, and any later view that uses it
            // will then also fail and be logged.
            db.execute(progText, out errors, out debugHelp, token);
            if (errors.Length > 0)
            {
                ConLogger.WriteLine("Skiping Adding Stored View " + viewName + " as the following error was generated loading");
                ConLogger.WriteLine(errors);
            }
        }
    }
}

/// <summary>
/// Adds up the distinct values held in a set, widening integer types to long and float to double;
/// an empty set gives 0.
/// </summary>
public class HashSetSum
{
    /// <summary>
    /// Each value is widened to long before it is added.
    /// </summary>
    public static long Sum(HashSet<byte> set)
    {
        long total = 0;
        foreach (byte b in set)
        {
            total += b;
        }

        return total;
    }

    public static long Sum(HashSet<short> set)
    {
        long total = 0;
        foreach (short b in set)
        {
            total += b;
        }

        return total;
    }

    public static long Sum(HashSet<int> set)
    {
        long total = 0;
        foreach (int b in set)
        {
            total += b;
        }

        return total;
    }

    public static long Sum(HashSet<long> set)
    {
        long total = 0;
        foreach (long b in set)
        {
            total += b;
        }

        return total;
    }

    /// <summary>
    /// Float values are added as doubles, so the running total is kept at double precision.
    /// </summary>
    public static double Sum(HashSet<float> set)
    {
        double total = 0;
        foreach (float b in set)
        {
            total += b;
        }

        return total;
    }

    public static double Sum(HashSet<double> set)
    {
        double total = 0;
        foreach (double b in set)
        {
            total += b;
        }

        return total;
    }

    public static decimal Sum(HashSet<decimal> set)
    {
        decimal total = 0;
        foreach (decimal b in set)
        {
            total += b;
        }

        return total;
    }
}

// Sums the first (column[0].Count(distinct)) items out of a given column in order
public class SumDistinctCounter
{
    /// <summary>
    /// Sums the xref entries whose bit is set in the bitmap: bit y of bits[k] selects index k*32+y.
    /// For bits = {5}, binary 101, entries 0 and 2 are added.
    /// </summary>
    public static long Sum(byte[] xref, int[] bits, out bool isNull)
    {
        isNull = true;
        // A null bitmap returns 0 with isNull left true.
        if (bits == null)
            return 0;
        long revTotal = 0;

        uint val;

        int y = 0, trueValue;
        int k;
        for (k = 0; k < bits.Length; k++)
        {
            // Words equal to zero are skipped whole, which spares 32 bit tests for each empty
            // word.
            if (bits[k] != 0)
            {
                val = (uint)bits[k];
                trueValue = k * 32;
                // The inner loop also stops at the end of xref, so bits set beyond the array's
                // length are ignored rather than read.
                for (y = 0; y < 32 && trueValue < xref.Length; y++, trueValue++)
                {
                    if ((val & (1 << y)) > 0)
                    {
                        revTotal += xref[trueValue];
                        // isNull turns false once any selected entry is added, so a bitmap with no
                        // set bits in range returns 0 with isNull true.
                        isNull = false;
                    }
                }
            }
        }

        return revTotal;
    }

    /// <summary>
    /// Same bitmap walk for short entries, each added into a long total.
    /// </summary>
    public static long Sum(short[] xref, int[] bits, out bool isNull)
    {
        isNull = true;

        if (bits == null)
            return 0;
        long revTotal = 0;

        uint val;

        int y = 0, trueValue;
        int k;
        for (k = 0; k < bits.Length; k++)
        {
            if (bits[k] != 0)
            {
                val = (uint)bits[k];
                trueValue = k * 32;
                for (y = 0; y < 32 && trueValue < xref.Length; y++, trueValue++)
                {
                    if ((val & (1 << y)) > 0)
                    {
                        revTotal += xref[trueValue];
                        isNull = false;
                    }
                }
            }
        }

        return revTotal;
    }

    /// <summary>
    /// Same bitmap walk for int entries, summed into a long.
    /// </summary>
    public static long Sum(int[] xref, int[] bits, out bool isNull)
    {
        isNull = true;

        if (bits == null)
            return 0;
        long revTotal = 0;

        uint val;

        int y = 0, trueValue;
        int k;
        for (k = 0; k < bits.Length; k++)
        {
            if (bits[k] != 0)
            {
                val = (uint)bits[k];
                trueValue = k * 32;
                for (y = 0; y < 32 && trueValue < xref.Length; y++, trueValue++)
                {
                    if ((val & (1 << y)) > 0)
                    {
                        revTotal += xref[trueValue];
                        isNull = false;
                    }
                }
            }
        }

        return revTotal;
    }

    /// <summary>
    /// Same bitmap walk for long entries; the total is a long as well.
    /// </summary>
    public static long Sum(long[] xref, int[] bits, out bool isNull)
    {
        isNull = true;
        if (bits == null)
            return 0;
        long revTotal = 0;

        uint val;

        int y = 0, trueValue;
        int k;
        for (k = 0; k < bits.Length; k++)
        {
            if (bits[k] != 0)
            {
                val = (uint)bits[k];
                trueValue = k * 32;
                for (y = 0; y < 32 && trueValue < xref.Length; y++, trueValue++)
                {
                    if ((val & (1 << y)) > 0)
                    {
                        revTotal += xref[trueValue];
                        isNull = false;
                    }
                }
            }
        }

        return revTotal;
    }

    /// <summary>
    /// Same bitmap walk for float entries, summed as double; word 1 with bit 0 set picks entry 32.
    /// </summary>
    public static double Sum(float[] xref, int[] bits, out bool isNull)
    {
        isNull = true;
        if (bits == null)
            return 0;

        double revTotal = 0;

        uint val;

        int y = 0, trueValue;
        int k;
        for (k = 0; k < bits.Length; k++)
        {
            if (bits[k] != 0)
            {
                val = (uint)bits[k];
                trueValue = k * 32;
                for (y = 0; y < 32 && trueValue < xref.Length; y++, trueValue++)
                {
                    if ((val & (1 << y)) > 0)
                    {
                        revTotal += xref[trueValue];
                        isNull = false;
                    }
                }
            }
        }

        return revTotal;
    }

    /// <summary>
    /// Same bitmap walk for double entries.
    /// </summary>
    public static double Sum(double[] xref, int[] bits, out bool isNull)
    {
        isNull = true;
        if (bits == null)
            return 0;

        double revTotal = 0;

        uint val;

        int y = 0, trueValue;
        int k;
        for (k = 0; k < bits.Length; k++)
        {
            if (bits[k] != 0)
            {
                val = (uint)bits[k];
                trueValue = k * 32;
                for (y = 0; y < 32 && trueValue < xref.Length; y++, trueValue++)
                {
                    if ((val & (1 << y)) > 0)
                    {
                        revTotal += xref[trueValue];
                        isNull = false;
                    }
                }
            }
        }

        return revTotal;
    }

    /// <summary>
    /// Same bitmap walk for decimal entries, returning decimal zero when the bitmap is null.
    /// </summary>
    public static decimal Sum(decimal[] xref, int[] bits, out bool isNull)
    {
        isNull = true;
        if (bits == null)
            return decimal.Zero;

        decimal revTotal = 0;

        uint val;

        int y = 0, trueValue;
        int k;
        for (k = 0; k < bits.Length; k++)
        {
            if (bits[k] != 0)
            {
                val = (uint)bits[k];
                trueValue = k * 32;
                for (y = 0; y < 32 && trueValue < xref.Length; y++, trueValue++)
                {
                    if ((val & (1 << y)) > 0)
                    {
                        revTotal += xref[trueValue];
                        isNull = false;
                    }
                }
            }
        }

        return revTotal;
    }
}
}
