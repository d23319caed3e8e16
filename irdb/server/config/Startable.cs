/*
 * Declares one parameterless start method with no return value.
 */
namespace irdb.server;

public interface Startable {
  void start();
}
