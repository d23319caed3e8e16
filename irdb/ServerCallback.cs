/*
 * Initialised from ini key-value pairs, then queried through a boolean check.
 */
using System.Collections.Generic;

namespace irdb;

public interface ServerCallback
{
  void init(Dictionary<string, string> iniFileValues);
  bool check();
}
