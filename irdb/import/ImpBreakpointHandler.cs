/*
 * Declares a handler that takes an ImpProgram and returns an int, plus a boolean query.
 */
namespace irdb.import;
public interface ImpBreakpointHandler {
  int handleBreakpoint(ImpProgram context);
  bool autoCallback();
}
