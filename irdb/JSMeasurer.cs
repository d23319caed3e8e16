/*
 * Reports a string length, a struct size, and whether strings are contained.
 */
namespace irdb;

public interface JSMeasurer
{
  int getStringLength();

  int getStructSize();

  bool containsStrings();
}
