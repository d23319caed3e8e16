using System.Collections.Concurrent;

namespace irdb {

  /// <summary>
  /// IF condition program [ELSE program] of the SQL program language. execute() only evaluates the
  /// condition into ifResult; the executor then runs trueProgram or falseProgram.
  /// </summary>
  public class IfStatement {
    public WhereExpression where;
    public InMemoryProgram trueProgram;
    public InMemoryProgram falseProgram;

    /// <summary>
    /// Deep copy: the condition and both branch programs are cloned, the programs for the given
    /// context.
    /// </summary>
    public static IfStatement Clone(IfStatement source, InMemoryProgramContext context) {
      if (source == null) { return null; }
      IfStatement ret = new IfStatement();
      ret.where = WhereExpression.Clone(source.where);
      ret.trueProgram = InMemoryProgram.Clone(source.trueProgram, context);
      ret.falseProgram = InMemoryProgram.Clone(source.falseProgram, context);
      return ret;
    }

    /// <summary>
    /// The condition runs as CASE WHEN where THEN true ELSE false and is stored in ifResult, so any
    /// condition that does not hold takes the ELSE value false.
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
}
