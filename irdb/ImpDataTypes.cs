/*
 * Lists the data types an ImpVar reports, including NULL and VECTOR.
 */
namespace irdb;

public enum ImpDataTypes
{
    STRING,
    DATETIME,
    INT32,
    INT64,
    DOUBLE,
    BOOLEAN,
    DECIMAL,
    GUID,
    NULL,
    VECTOR
}
