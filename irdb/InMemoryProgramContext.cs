/*
 * Holds the state that a program's statements share while it runs: a program counter, temporary
 * tables to drop, WITH temp tables, labels, updateable tables, and the return value and type. The
 * counter comes from the database at construction and becomes a suffix that transformTableName and
 * forceTransform add to '#' names and registered labels, so each run with a different counter gets
 * its own stored names. Temp tables are recorded through addTableToDrop and addWithTable and
 * removed together by dropTempTables. parseTempTable uses the ANTLR parser to recover a table
 * label for constructObjectIdExp.
 */
using Antlr4.Runtime;

namespace irdb;

public class InMemoryProgramContext
{
    /// <summary>
    /// Stays -1 until the constructor assigns the database's next counter through
    /// setProgramCounter, which also keeps programCounterString in step.
    /// </summary>
    public long programCounter = -1;
    public string programCounterString = "";
    public CancellationToken token = CancellationToken.None;

    public HashSet<string> specificLabels = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Lets containsSpecificLabel skip the set lookup until the first label has been added.
    /// </summary>
    private bool containsSpecificLabels;
    /// <summary>
    /// Created on first use by addUpdateableTable; while it is null, isTableUpdateable returns
    /// false for every name.
    /// </summary>
    public HashSet<string>? updateableTables;
    public ImpVar returnValue;
    public InMemoryTable previousStepTable;
    public int stepCount;
    public Dictionary<string, string> withContext = new(StringComparer.OrdinalIgnoreCase);
    public List<string> tablesToDrop = new();
    public ImpDataTypes returnType = ImpDataTypes.DOUBLE;

    public InMemoryProgramContext(InMemoryDatabase db, CancellationToken token)
    {
        setProgramCounter(db.getNextProgramCounter());
        this.token = token;
    }

    public void dropTempTables(InMemoryDatabase db)
    {
        foreach (var tableToDrop in tablesToDrop) db.dropTable(tableToDrop);
        clearWithContext(db);
    }

    public void setProgramCounter(long programCounter)
    {
        this.programCounter = programCounter;
        // For counter 42 the suffix is a run of underscores ending in "42". Names are transformed
        // using the current suffix, so the counter must be set before any name is transformed.
        programCounterString = "______________" + programCounter;
    }

    public void addSpecificLabel(string labelName)
    {
        containsSpecificLabels = true;
        if (!specificLabels.Contains(labelName)) specificLabels.Add(labelName);
    }

    public void addUpdateableTable(string tableName)
    {
        updateableTables ??= new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        if (!updateableTables.Contains(tableName)) updateableTables.Add(tableName);
    }

    public bool isTableUpdateable(string tableName)
    {
        if (updateableTables == null) return false;
        return updateableTables.Contains(tableName);
    }

    public void addWithTable(string tableName, string tempTableName)
    {
        // Dictionary.Add throws on a key that is already present, compared case-insensitively, so
        // a WITH name cannot be bound twice before clearWithContext runs.
        withContext.Add(tableName, tempTableName);
    }

    public bool containsWithTable(string tableName)
    {
        return withContext.ContainsKey(tableName);
    }

    public string? getWithTempTable(string tableName)
    {
        if (withContext.TryGetValue(tableName, out var temp)) return temp;
        return null;
    }

    public void clearWithContext(InMemoryDatabase db)
    {
        if (withContext.Count > 0)
        {
            // Each WITH temp table is dropped before the map is emptied, so the same WITH names
            // can be added again afterwards.
            foreach (var tempTableName in withContext.Values) db.dropTable(tempTableName);
            withContext.Clear();
        }
    }

    public void addTableToDrop(string tableName, InMemoryTable? table)
    {
        // Only names beginning with "_#" or "_@" are recorded, which is the form
        // transformTableName gives to '#' names; other names are ignored and their table is left
        // unmarked. The list itself is the lock.
        if (tableName.StartsWith("_#") || tableName.StartsWith("_@"))
        {
            lock (tablesToDrop)
            {
                tablesToDrop.Add(tableName);
                if (table != null)
                    table.isTempTable = true;
            }
        }
    }

    public bool containsSpecificLabel(string labelName)
    {
        if (!containsSpecificLabels) return false;
        return specificLabels.Contains(labelName);
    }

    public string transformTableName(string? tableName)
    {
        // Null and names of length 0 or 1 pass through unchanged. With counter 7, "#t" becomes
        // "_#t" plus the suffix ending in "7", a registered label is renamed the same way, and
        // "orders" stays as it is.
        if (tableName == null || tableName.Length <= 1) return tableName;

        if (tableName[0] == '#') return "_" + tableName + programCounterString;

        if (containsSpecificLabel(tableName)) return "_" + tableName + programCounterString;

        return tableName;
    }

    public string forceTransform(string tableName)
    {
        if (tableName == null || tableName.Length <= 1) return tableName;

        // Unlike transformTableName, this prefixes any name and then registers it as a label, so
        // later transformTableName calls give it the same string.
        var tempStr = "_" + tableName + programCounterString;
        addSpecificLabel(tableName);
        return tempStr;
    }

    public bool isTempTableHash(string tableName)
    {
        if (tableName == null || tableName.Length <= 1) return false;

        if (tableName[0] == '#') return true;
        return false;
    }

    public string parseTempTable(string generalLabel)
    {
        try
        {
            // The parser bails out on the first syntax error and the listener throws, so a
            // malformed label reaches the catch and the input is returned unchanged.
            ICharStream source = new AntlrInputStream(generalLabel);
            irdbParserLexer lexer = new(source);
            CommonTokenStream tokens = new(lexer);
            irdbParserParser parser = new(tokens);
            parser.ErrorHandler = new BailErrorStrategy();
            parser.RemoveErrorListeners();
            parser.AddErrorListener(ThrowingErrorListener.INSTANCE);
            irdbParserParser.TableLabelContext? labelName = parser.tableLabel(this);
            return labelName.text2;
        }
        catch (Exception)
        {
        }

        return generalLabel;
    }

    // Programmatically construct a Expression object which represents the function OBJECT_ID(TempTable, FuncType)
    public static Expression constructObjectIdExp(InMemoryProgramContext? context, string lhs, string rhs)
    {
        Expression funcExp = new();
        // A real OBJECT_ID call is built only when there is a context and the type is "u" or "p"
        // in any case; anything else yields a null constant.
        if (context != null && (string.Compare(rhs, "u", StringComparison.OrdinalIgnoreCase) == 0 ||
                                string.Compare(rhs, "p", StringComparison.OrdinalIgnoreCase) == 0))
        {
            var origTableName = lhs;
            // A name already of the form "_#..." and longer than two characters is kept as it is;
            // any other name goes through parseTempTable first.
            if (origTableName.Length <= 2 || origTableName[0] != '_' || origTableName[1] != '#')
                origTableName = context.parseTempTable(origTableName);

            Expression firstExp = new();
            firstExp.setStringConst(origTableName);
            Expression secondExp = new();
            secondExp.setStringConst(rhs.ToLower());
            funcExp.setFuncOp_2P(FuncOp_2P.OBJECT_ID, firstExp, secondExp);
            return funcExp;
        }

        funcExp.setNull();

        return funcExp;
    }
}
