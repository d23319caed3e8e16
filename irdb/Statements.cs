/*
 * Defines the statement objects of an in-memory SQL dialect: each holds the parsed parts of one
 * statement, and most have a static Clone that returns null for a null source and otherwise builds
 * a new instance, passing each expression, query list or program through its own Clone. A few also
 * run. WhileStatement evaluates its condition through a SetStatement. ExecStatement binds call
 * arguments to stored-procedure variables and implements sp_executesql by evaluating, parsing and
 * binding its parameters before handing the statement text to the database. InsertStatement runs
 * its query, then reshapes and converts the rows into the destination table's layout before
 * appending them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Antlr4.Runtime;

namespace irdb {

  /// <summary>
  /// A named query list, pairing a table name with the queries that define it.
  /// </summary>
  public class WithStatement {
    public QueryList queryList;
    public string tableName;
    public void setQueryList(QueryList queryList) { this.queryList = queryList; }
    public void setTableName(string tableName) { this.tableName = tableName; }
    public static WithStatement Clone(WithStatement source) {
      if (source == null) { return null; }
      WithStatement ret = new WithStatement();
      ret.queryList = QueryList.Clone(source.queryList);
      ret.tableName = source.tableName;
      return ret;
    }
  }

  /// <summary>
  /// A variable declaration: the variable's name and its ImpDataTypes type, both copied as they are
  /// by Clone.
  /// </summary>
  public class DeclareStatement {
    public string variable;
    public ImpDataTypes dataType;
    public DeclareStatement(string variable, ImpDataTypes datatype) { this.variable = variable; this.dataType = datatype; }
    public void setVariable(string variable) { this.variable = variable; }
    public void setDatatype(ImpDataTypes dataType) { this.dataType = dataType; }
    public static DeclareStatement Clone(DeclareStatement source) {
      if (source == null) { return null; }
      return new DeclareStatement(source.variable, source.dataType);
    }
  }

  /// <summary>
  /// Holds one expression; Clone passes it through Expression.Clone.
  /// </summary>
  public class ExecDynamicStatement {
    public Expression expression;

    public static ExecDynamicStatement Clone(ExecDynamicStatement source) {
      if (source == null) { return null; }
      return new ExecDynamicStatement(Expression.Clone(source.expression));
    }
    public ExecDynamicStatement(Expression expression) { this.expression = expression; }
  }

  public class TryCatchStatement {
    public InMemoryProgram tryProgram;
    public InMemoryProgram catchProgram;

    public void setTryProgram(InMemoryProgram tryProgram) { this.tryProgram = tryProgram; }
    public void setCatchProgram(InMemoryProgram catchProgram) { this.catchProgram = catchProgram; }

    /// <summary>
    /// The same context is passed to both program clones, so the cloned try and catch programs are
    /// built against one shared context.
    /// </summary>
    public static TryCatchStatement Clone(TryCatchStatement source, InMemoryProgramContext context) {
      if (source == null) { return null; }
      TryCatchStatement ret = new TryCatchStatement();
      ret.tryProgram = InMemoryProgram.Clone(source.tryProgram, context);
      ret.catchProgram = InMemoryProgram.Clone(source.catchProgram, context);
      return ret;
    }
  }

  /// <summary>
  /// A loop statement: the condition in where and the body in program.
  /// </summary>
  public class WhileStatement {
    public WhereExpression where;
    public InMemoryProgram program;

    public void setWhere(WhereExpression where) { this.where = where; }
    public void setProgram(InMemoryProgram program) { this.program = program; }
    public static WhileStatement Clone(WhileStatement source, InMemoryProgramContext context) {
      if (source == null) { return null; }
      WhileStatement ret = new WhileStatement();
      ret.where = WhereExpression.Clone(source.where);
      ret.program = InMemoryProgram.Clone(source.program, context);
      return ret;
    }

    /// <summary>
    /// Evaluates only the loop condition and never runs the body. It builds CASE WHEN where THEN
    /// true ELSE false and runs it through a SetStatement with no variable name, so the boolean is
    /// written into ifResult. The return value is the SetStatement's success flag, and any failure
    /// text comes back in errorsOutput.
    /// </summary>
    public bool execute(InMemoryDatabase db, ConcurrentDictionary<string, ImpVar> vars, out string errorsOutput, out string debugText, ImpVariable<bool> ifResult, System.Threading.CancellationToken token) {      
        Expression exp = new Expression();
        Expression exp1 = new Expression(); exp1.setBoolConst(true);
        Expression exp2 = new Expression(); exp2.setBoolConst(false);
        exp.setCaseStatement(where, exp1, exp2);
        SetStatement set = new SetStatement(null, exp);
        return set.execute(db, vars, out errorsOutput, out debugText, ifResult, token);
    }


  }

  public class ExecStatement {
    public ExecStatementType type;
    public string procedureName;
    private List<String> variableNames = new List<string>();
    private List<Expression> parameters = new List<Expression>();
    /// <summary>
    /// Stays null unless setVarsByName runs or Clone copies a non-null dictionary from its source.
    /// </summary>
    private ConcurrentDictionary<string,ImpVar> parameterDict;

    public ConcurrentDictionary<string,ImpVar> getParamDict() { return parameterDict; }
    /// <summary>
    /// Arguments are re-added pair by pair through addExpression so names and expressions stay
    /// aligned. parameterDict is rebuilt with case-insensitive keys, and each ImpVar in it is
    /// cloned.
    /// </summary>
    public static ExecStatement Clone(ExecStatement source) {
      if (source == null) { return null; }
      ExecStatement ret = new ExecStatement();
      ret.procedureName = source.procedureName;
      ret.type = source.type;
      for (int i = 0; i < source.getVarCount(); i++) {
        ret.addExpression(source.variableNames[i], Expression.Clone(source.parameters[i]));
      }
      if (source.parameterDict != null) { 
        ret.parameterDict = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
        foreach (KeyValuePair<string, ImpVar> input in source.parameterDict) {
          ret.parameterDict.TryAdd(input.Key, input.Value.Clone());
        }
      }
      return ret;
    }

    /// <summary>
    /// Because the two lists are always grown together, this count is also the number of names.
    /// </summary>
    public int getVarCount() { return parameters.Count; }


    public void setProcedureName(String procedureName) {
      this.procedureName = procedureName;
    }

    /// <summary>
    /// Adds a positional argument; the null name keeps the two lists the same length.
    /// </summary>
    public void addExpression(Expression expression) {
      this.parameters.Add(expression);
      this.variableNames.Add(null);
    }

    public void addExpression(String variableName, Expression expression) {
      this.variableNames.Add(variableName);
      this.parameters.Add(expression);
    }


    /// <summary>
    /// Wraps an already computed value as a constant expression and adds it as a positional
    /// argument.
    /// </summary>
    public void addImpVar(ImpVar value) {
      Expression exp = new Expression();
      exp.setAtConst(value);
      this.addExpression(exp);
    }

    public bool setVars(ConcurrentDictionary<string, ImpVar> execVars, StoredProcedure procedure, InMemoryDatabase db, InMemoryProgramContext context, out string errorsOutput, out string debugText, ConcurrentDictionary<string, ImpVar> vars) {
      errorsOutput = "";
      debugText = "";

      /* expressions indexed into the procedures arg descriptor */
      int varCnt = procedure.getVarCount();
      Expression[] argList = new Expression[varCnt];
      /* tracks args completed */
      int[] varDesc = new int[varCnt];
      bool namedCallFlag;

      // Defaults are cloned, so the substitution below works on copies and not on the procedure's
      // stored expressions.
      for (int i = 0; i < varCnt; i++) {
        argList[i] = Expression.Clone(procedure.defaultValues[i]);
      }
      namedCallFlag = false;
      for (int i = 0; i < this.parameters.Count; i++) {
        string vName = this.variableNames[i];
        // An argument stays positional only while no named argument has been seen; after the first
        // name, a null name is an error.
        if (vName == null && namedCallFlag == false) {
          argList[i] = this.parameters[i];
          varDesc[i] = 1;
        }
        else {
          if (vName == null) {
            errorsOutput = "When calling a stored procedure, you must keep using variables names, once you start using them in call";
            return false;
          }
          namedCallFlag = true;
          if (!procedure.varDictionary.ContainsKey(vName)) {
            errorsOutput = "Variable " + vName + " is not a parameter for stored procedure " + procedure.procedureName;
            return false;
          }
          int varIdx = procedure.varDictionary[vName];
          if (varDesc[varIdx] == 1) {
            errorsOutput = "Variable " + vName + " has already been used in call to stored procedure " + procedure.procedureName;
            return false;
          }
          else {
            argList[varIdx] = this.parameters[i];
            varDesc[varIdx] = 1;
          }
        }
      }

      /* now substitute the actual values for the variables */
      for (int i = 0; i < varCnt; i++) {
        Expression exp = argList[i];
        // Variables in each argument are resolved against the caller's vars, but the assignment
        // lands in execVars under the procedure's own variable name. The first failure stops
        // binding and returns false.
        if (!exp.substituteVars(db, context, vars, out errorsOutput)) { return false; }
        SetStatement set = new SetStatement(procedure.variableNames[i], exp);
        if (!set.execute(db, execVars, out errorsOutput, out debugText, context.token)) { return false; }
      }


      return true;
    }

    /// <summary>
    /// Assigns each supplied value whose name matches a variable in the dictionary returned by
    /// procedure.getVars(); names the procedure does not declare are skipped without error. Each
    /// value is wrapped as a constant and set through a SetStatement. That same dictionary is kept
    /// as parameterDict, and the call type is switched to SP_DICT.
    /// </summary>
    public bool setVarsByName(ConcurrentDictionary<string, ImpVar> substVars, StoredProcedure procedure, InMemoryDatabase db, out string errorsOutput, out string debugText, System.Threading.CancellationToken token) {
      errorsOutput = "";
      debugText = "";
      ConcurrentDictionary<string, ImpVar> procedureVars = procedure.getVars();
      foreach (KeyValuePair<string, ImpVar> kvp in substVars) {
        string variableName = kvp.Key; ImpVar value = kvp.Value;
        if (procedureVars.ContainsKey(variableName) == true) {
          ImpVar procValue = substVars[variableName];
          Expression exp = new Expression();
          exp.setAtConst(procValue);
          SetStatement set = new SetStatement(variableName, exp);
          if (!set.execute(db, procedureVars, out errorsOutput, out debugText, token)) { return false; }
        }
      }
      parameterDict = procedureVars;
      this.type = ExecStatementType.SP_DICT;
      return true;

    }

    /// <summary>
    /// Parses a parameter-definition string, such as the second argument of sp_executesql, starting
    /// at the parseSPVars rule. The bail strategy and the throwing listener make any syntax error
    /// raise an exception instead of being recovered from. Any exception yields null. errors is
    /// filled only for ParseCanceledException or CustomParseException, so other failures return
    /// null with empty errors.
    /// </summary>
    public List<StoredProcedureParam> parseParams(string paramString, out string errors) {
      errors = "";
      try {
        // Create a lexer and parser
        AntlrInputStream inputStream = new AntlrInputStream(paramString);
        irdbParserLexer lexer = new irdbParserLexer(inputStream);
        CommonTokenStream commonTokenStream = new CommonTokenStream(lexer);
        irdbParserParser parser = new irdbParserParser(commonTokenStream);
        parser.ErrorHandler = new BailErrorStrategy();
        parser.RemoveErrorListeners();
        parser.AddErrorListener(ThrowingErrorListener.INSTANCE);

        // Begin parsing at the parameter list rule
        var tree = parser.parseSPVars();
        return tree.spParams;

      } catch (Exception e) {
        ConLogger.WriteLine(e.ToString());
        if (e is Antlr4.Runtime.Misc.ParseCanceledException) { errors = e.Message; }
        if (e is CustomParseException) { errors = e.Message; }
        return null;
      }


    }
    public bool sp_executesql_setVarsByName(ConcurrentDictionary<string, ImpVar> substVars, InMemoryDatabase db, out string errorsOutput, out string debugText) {
      errorsOutput = "";
      debugText = "";

      if (substVars.ContainsKey("@stmt") == false) {
        errorsOutput = "Calls to sp_execute_sql must contain the @stmt parameter.";
        return false;
      }
      this.addImpVar(substVars["@stmt"]);


      /* 2 of the needed parameters are not explicit, so add them if the proc call doesn't */
      if (substVars.Count > 1) {
        if (substVars.ContainsKey("@params") == false) {
          errorsOutput = "Calls to sp_execute_sql must contain the @params parameter when called with more than 1 parameter.";
          return false;
        }
        addImpVar(substVars["@params"]);
        for (int i = 1; i <= substVars.Count - 2; i++) {
          string varName = "@param" + i.ToString();
          if (substVars.ContainsKey(varName) == true) {
            this.addImpVar(substVars[varName]);
          }
        }
      }

      return true;
    }

    public InMemoryTable sp_executesql(InMemoryDatabase db, ConcurrentDictionary<string, ImpVar> substVars, out string errorsOutput, out string debugText, InMemoryProgramContext context) {
      debugText = "";
      if (this.parameters.Count == 0) {
        errorsOutput = "At least one parameter is required when calling stored_procedure sp_executesql";
        return null;
      }
      // The result variable is seeded with a string so the evaluated expression is stored as a
      // string, which is then read back and checked for null.
      ImpVariable<string> result = new ImpVariable<string>();
      ((ImpVariable<string>)result).setValue("");

      Expression exp = this.parameters[0];
      SetStatement set = new SetStatement(null, exp);
      if (!set.execute(db, substVars, out errorsOutput, out debugText, result, context.token)) {
        return null;
      }
      string expString = (string)((ImpVariable<string>)result).getValue();
      if (expString == null) {
        errorsOutput = "Cannot run sp_executesql on a null string for the first parameter.";
        return null;
      }

      /* work on the parameters */
      ConcurrentDictionary<string, ImpVar> subVars = null;
      if (this.parameters.Count >= 2) {
        exp = this.parameters[1];
        ImpVariable<string> result2 = new ImpVariable<string>();
        ((ImpVariable<string>)result2).setValue("");
        set = new SetStatement(null, exp);
        if (!set.execute(db, substVars, out errorsOutput, out debugText, result2, context.token)) {
          return null;
        }
        string paramString = (string)((ImpVariable<string>)result2).getValue();
        if (paramString == null) {
          errorsOutput = "Cannot execute sp_executesql with a null string in its second parameter.";
          return null;
        }

        List<StoredProcedureParam> spParams = parseParams(paramString, out errorsOutput);
        // A null list or any parser error text is reported with this message, which replaces the
        // parser's own error.
        if (spParams == null || errorsOutput.Length > 0) {
          errorsOutput = "Could not parse string " + paramString + " as a parameter definition list in sp_executesql";
          return null;
        }

        /* first declare all the variables */
        subVars = new ConcurrentDictionary<string, ImpVar>(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < spParams.Count; i++) {
          ImpVarUtil.declare(subVars, spParams[i].variableName, spParams[i].varType);
        }

        // More supplied values than declared parameters is an error. Fewer is allowed; the
        // remaining parameters fall back to their defaults below.
        if (this.parameters.Count - 2 > spParams.Count) {
          errorsOutput = "sp_executesql has " + (this.parameters.Count - 2).ToString() + " parameters declared, but there are only " + spParams.Count.ToString() + " generic parameters to bind to.";
          return null;
        }

        for (int i = 0; i < spParams.Count; i++) {
          Expression parameterExp = null;
          // Values start at index 2 because the statement and the definition string take the first
          // two positions.
          if ((i + 2) >= this.parameters.Count) {
            parameterExp = Expression.Clone(spParams[i].defaultValue);
          }
          else {
            parameterExp = this.parameters[i + 2];
          }
          SetStatement set2 = new SetStatement(spParams[i].variableName, parameterExp);
          // The value is evaluated with the caller's variables but stored into the newly declared
          // variable in subVars.
          if (!set2.execute(db, substVars, out errorsOutput, out debugText, subVars[spParams[i].variableName], context.token)) {
            return null;
          }
        }
      }
      return db.execute(expString, subVars, out errorsOutput, out debugText, true, context, context.token);
    }
  }

  /// <summary>
  /// Creating the statement also creates its InMemoryTable with the same name. Clone rebuilds that
  /// table column by column from the source's raw names, datatypes, cloned defaults and widths.
  /// </summary>
  public class CreateTableStatement {
    public string tableName;
    public InMemoryTable table = new InMemoryTable();
    public CreateTableStatement(string tableName) { this.tableName = tableName; table.setTableName(tableName); }
    public void addColumn(string columnName, string datatype, Expression defaultValue, int width) { table.addColumnDotNet(columnName, datatype, defaultValue, width); }
    public static CreateTableStatement Clone(CreateTableStatement source) {
      if (source == null) { return null; }
      CreateTableStatement ret = new CreateTableStatement(source.tableName);
      int colCnt = source.table.getColumnCount();
      string[] colNames = source.table.getColumnNamesRaw();
      string[] datatypes = source.table.getDatatypes();
      for (int i = 0; i < colCnt; i++) {
        Expression exp = Expression.Clone(source.table.getColumn(i).getDefaultValue());
        ret.addColumn(colNames[i], datatypes[i], exp, source.table.getColumn(i).getColumnWidth());
      }
      return ret;
    }
  }

  /// <summary>
  /// Holds only the name of the table to act on; Clone copies that name.
  /// </summary>
  public class ColumnizeStatement {
    public string tableName;
    public ColumnizeStatement(string tableName) { this.tableName = tableName; }
    public static ColumnizeStatement Clone(ColumnizeStatement source) {
      if (source == null) { return null; }
      return new ColumnizeStatement(source.tableName);
    }
  }

  /// <summary>
  /// An INSERT ... SELECT statement. columns lists the destination columns in the order the query
  /// produces them. values holds expressions, but execute reads only queryList.
  /// </summary>
  public class InsertStatement {
    public string tableName;
    public List<string> columns = new List<string>();
    public List<Expression> values = new List<Expression>();
    public QueryList queryList;

    /// <summary>
    /// When no column list was written, fills columns with every column name of the table in
    /// getColumnNames order; a non-empty list is left as it is. Fails only when the table cannot be
    /// found.
    /// </summary>
    public bool resetColumns(InMemoryDatabase db, out string error) {
      error = "";
      if (this.columns.Count == 0) {
        InMemoryTable table = db.getTable(this.tableName);
        if (table == null) {
          error = "Could not find table " + this.tableName + " in INSERT statement.";
          return false;
        }
        foreach (string col in table.getColumnNames()) { this.columns.Add(col); }
      }
      return true;
    }

    public InsertStatement(string tableName) { this.tableName = tableName; }

    public void addColumn(string columnName) { this.columns.Add(columnName); }
    public void addValue(Expression value) { this.values.Add(value); }
    public void setQueryList(QueryList queryList) { this.queryList = queryList; }
    public static InsertStatement Clone(InsertStatement source) {
      if (source == null) { return null; }
      InsertStatement ret = new InsertStatement(source.tableName);
      for (int i = 0; i < source.columns.Count; i++) { ret.columns.Add(source.columns[i]); }
      for (int i = 0; i < source.values.Count; i++) { ret.values.Add(Expression.Clone(source.values[i])); }
      ret.queryList = QueryList.Clone(source.queryList);
      return ret;
    }

    /// <summary>
    /// Runs the query into a temporary result, stores it as result001 in a separate scratch
    /// database, and builds a SELECT over it with one output column per visible destination column.
    /// For a table (a int, b varchar, c int default 0) and INSERT (b, a) SELECT 'x', 1, a reads
    /// result column 1, b reads column 0, and c gets its default. The SELECT runs in the scratch
    /// database and its rows are appended to the real table. rowsInserted is the row count of the
    /// query result.
    /// </summary>
    public bool execute(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> vars, out string error, out string debugText, out int rowsInserted) {
      debugText = "";
      InMemoryTable table = db.getTable(this.tableName);
      rowsInserted = 0;
      if (table == null) {
        error = "Destination table " + this.tableName + " not found in database in Insert Statement.";
        return false;
      }

      // The stored query list is cloned so that substituteWithTables changes only this execution's
      // copy.
      QueryList queryList = QueryList.Clone(this.queryList);
      // The query's column count must equal the number of listed destination columns, because
      // result columns are matched to them by position.
      int cols = queryList.getQuery0().getColumnCount();
      if (cols != this.columns.Count) {
        error = "INSERT statement has " + this.columns.Count.ToString() + " columns defined, but there are only " + cols.ToString() + " in the query part.";
        return false;
      }

      InMemoryProgram program = new InMemoryProgram(context);
      program.addSelectStatement(queryList);
      queryList.substituteWithTables(context);

      InMemoryTable newTable = db.execute(queryList.ToString(), program, vars, out error, out debugText, true);

      if (newTable == null || error.Length > 0) { return false; }

      /* make a mock database */
      InMemoryDatabase imageDB = new InMemoryDatabase();
      newTable.setTableName("result001");
      imageDB.add("result001", newTable);

      /* now do a query based off that */
      InMemoryQuery query = new InMemoryQuery();
      QueryTable qTable = new QueryTable();
      qTable.setTableName("result001");
      query.addTable(qTable);

      /* set up conversion functions and field names */
      Expression[] converters = new Expression[table.getColumnCount()];
      int resultColIdx = 0;
      foreach (string colName in this.columns) {
        InMemoryColumnBase destColumn = table.getColumn(colName);
        int dstIdx = table.getColumnIndex(colName);
        if (destColumn == null) {
          error = "Column " + colName + " not found in INSERT INTO statement";
          return false;
        }
        /* source is from the results by default */
        Expression temp = new Expression();
        ExpData expData = destColumn.getBaseExpData();
        FuncOp_1P conversionFunc = Extensions.getConversionFunction(expData);
        InMemoryColumnBase resultColumn = newTable.getColumn(resultColIdx);
        ExpData resultExpData = resultColumn.getBaseExpData();
        QueryField fieldSpec = new QueryField();
        fieldSpec.table = "result001";
        fieldSpec.field = resultColumn.getColumnName();

        // When the result column's data kind matches the destination's, the field is read
        // directly; otherwise it is wrapped in the destination type's conversion function.
        if (resultExpData == expData) { temp.setDBField(fieldSpec); }
        else {
          Expression tempSub = new Expression();
          tempSub.setDBField(fieldSpec);
          temp.setFuncOp_1P(conversionFunc, tempSub);
        }

        // Converters are stored by destination column index, not by position in the column list,
        // so the output columns below follow the table's own order.
        converters[dstIdx] = temp;
        resultColIdx++;
      }

      /* now fill in any missing columns (default them if possible) */
      resultColIdx = 0;
      // Every destination column without a converter gets its default value, or NULL when it has
      // none, converted to the column's type. Hidden columns are skipped and get no output column
      // at all.
      for (; resultColIdx < table.getColumnCount(); resultColIdx++) {
        SelectColumn holder = new SelectColumn();
        Expression converter = resultColIdx < converters.Length ? converters[resultColIdx] : null;
        InMemoryColumnBase destColumn = table.getColumn(resultColIdx);
        if (destColumn == null) { throw new Exception("Internal Consistency Error. Null Column found in INSERT Statement, where one should not exist."); }
        if (destColumn.isHidden() == true) { continue; }
        if (converter == null) {
          if (destColumn == null) {
            error = "Could not find column " + resultColIdx.ToString() + " in Insert Statement.";
            return false;
          }
          /* see if we can find a default value */
          Expression temp = Expression.Clone(destColumn.getDefaultValue());
          if (temp == null) {
            temp = new Expression();
            temp.setNull();
          }
          FuncOp_1P funcOp = Extensions.getConversionFunction(destColumn.getBaseExpData());
          converter = new Expression();
          converter.setFuncOp_1P(funcOp, temp);

        }
        holder.setSimpleExpression(converter);
        holder.setOutputName(destColumn.getColumnName());
        query.addColumn(holder);
      }

      if (table.isCompiled == true) {
        bool isTempTable = table.isTempTable;
        InMemoryTable oldTable = table;
        table = InMemoryTable.decompileTable(table, context.token);
        if (table == null) { error = "Error decompiling table."; return false; }
        table.setTableName(this.tableName);
        table.isTempTable = isTempTable;
        table.updateLock = oldTable.updateLock;
        table.isVolatile = oldTable.isVolatile;
        db.updateTable(this.tableName, table, false);
      }
      // No variables are passed to this query; it reads its data from result001.
      InMemoryTable resultTable = imageDB.execute(query.ToString(), (ConcurrentDictionary<string, ImpVar>)null, out error, true, context.token);
      if (resultTable != null) {
        /* append the new table */
        if ((table.appendTable(resultTable, false, out error) == false) || (error.Length > 0)) {
          return false;
        }
      }
      else {
        return false;
      }

      rowsInserted = newTable.rowCount;
      return true;
    }
  }
  /// <summary>
  /// A RETURN with an optional expression. substituteVars succeeds at once when there is no
  /// expression.
  /// </summary>
  public class ReturnStatement {
    public Expression expression;
    public void setExpression(Expression expression) { this.expression = expression; }
    public ReturnStatement(Expression expression) { this.expression = expression; }
    public ReturnStatement() { }
    public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> variables, out string error) {
      error = "";
      if (this.expression == null) { return true; }
      return this.expression.substituteVars(db, context, variables, out error);
    }
    public static ReturnStatement Clone(ReturnStatement source) {
      if (source == null) { return null; }
      return new ReturnStatement() { expression = Expression.Clone(source.expression) };
    }
  }

  /// <summary>
  /// A PRINT with an optional expression. A null expression makes substituteVars succeed without
  /// doing anything.
  /// </summary>
  public class PrintStatement {
    public Expression expression;
    public void setExpression(Expression expression) { this.expression = expression; }
    public PrintStatement(Expression expression) { this.expression = expression; }
    public PrintStatement() { }
    public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> variables, out string error) {
      error = "";
      if (this.expression == null) { return true; }
      return this.expression.substituteVars(db, context, variables, out error);
    }
    public static PrintStatement Clone(PrintStatement source) {
      if (source == null) { return null; }
      return new PrintStatement() { expression = Expression.Clone(source.expression) };
    }
  }


  /// <summary>
  /// Names the table and the column on which a clustered index is to be built.
  /// </summary>
  public class CreateClusteredIndexStatement {
    public string tableName;
    public string fieldName;
    public CreateClusteredIndexStatement(string tableName, string fieldName) { this.tableName = tableName; this.fieldName = fieldName; }
    public CreateClusteredIndexStatement() {}
    public static CreateClusteredIndexStatement Clone(CreateClusteredIndexStatement source) {
      if (source == null) { return null; }
      CreateClusteredIndexStatement ret = new CreateClusteredIndexStatement();
      ret.tableName = source.tableName;
      ret.fieldName = source.fieldName;
      return ret;
    }

    /// <summary>
    /// Compiles the table if needed and makes sure it is loaded before checking that the column
    /// exists. Then it builds the index and returns a placeholder result table marked not cachable.
    /// A missing table or column returns null with a message.
    /// </summary>
    public InMemoryTable create(InMemoryDatabase db, out string errorsOutput) {
      errorsOutput = "";
      InMemoryTable table = db.getTable(tableName);
      if (table == null) { errorsOutput = "Table " + tableName + " does not exist."; return null; }
      if (table.isCompiled == false) { table.compileTable(); }
      table.makeSureTableIsLoaded(db);

      if (table.getColumn(fieldName) == null) { errorsOutput = "Table " + tableName + " does not have a column called " + fieldName; return null; }
      table.createClusteredIndex(fieldName);

      /* return a dud table result set */
      InMemoryTable ret = new InMemoryTable("indexes_created", 1, true);
      ret.cachable = false;
      return ret;
    }
  }

  /// <summary>
  /// Holds a table name and the expression giving the table's volatile setting. substituteVars
  /// treats a null expression as success.
  /// </summary>
  public class AlterTableSetVolatileStatement {
    public string tableName;
    public Expression expression;

    public AlterTableSetVolatileStatement() { }
    public AlterTableSetVolatileStatement(string tableName, Expression expression) { this.tableName = tableName; this.expression = expression; }

    public static AlterTableSetVolatileStatement Clone(AlterTableSetVolatileStatement source) {
      if (source == null) { return null; }
      AlterTableSetVolatileStatement ret = new AlterTableSetVolatileStatement();
      ret.tableName = source.tableName;
      ret.expression = Expression.Clone(source.expression);
      return ret;
    }
    public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> variables, out string error) {
      error = "";
      if (this.expression == null) { return true; }
      return this.expression.substituteVars(db, context, variables, out error);
    }

  }
}
