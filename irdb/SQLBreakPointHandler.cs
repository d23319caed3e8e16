/*
 * Breakpoint callback given the database, program context, shared variables and next statement,
 * returning an int; autoCallback reports a flag.
 */
using System.Collections.Concurrent;

namespace irdb;

public interface SQLBreakPointHandler
{
  int handleBreakpoint(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> vars, InMemoryStatement nextStatement);

  bool autoCallback();
}
