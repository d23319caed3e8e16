/*
 * Typed variable contract: object value, separate null flag, binary writing, cloning.
 */
using irdb.io;

namespace irdb;

public interface ImpVar
{
  void setValue(Object value);

  Object getValue();

  ImpDataTypes getDataType();

  void Write(BinaryWriterArray writer);

  ImpVar Clone();

  void setNull(bool isNull);

  bool isNull();
}
