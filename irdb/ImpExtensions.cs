/*
 * Provides helpers for the variable type system: a test for numeric types and the decoder that
 * turns one value from a BinaryReaderArray back into a typed ImpVariable. Read is the inverse of
 * ImpVariable.Write. It reads a 32-bit type code, treats codes of 65536 and above as null markers
 * for the code minus 65536, and reads the type's payload only when the value is not null. Unknown
 * codes throw, and each case must consume exactly the bytes Write produced, or later values in the
 * same stream are misread.
 */
using System;
using System.Collections.Concurrent;

using irdb;
using irdb.io;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
namespace irdb
{
    public static class ImpExtensions
    {
        /// <summary>
        /// INT32, INT64, DOUBLE and DECIMAL count as numeric; every other type, including BOOLEAN,
        /// DATETIME, GUID and VECTOR, does not.
        /// </summary>
        public static bool IsNumeric(this ImpDataTypes impDataType)
        {
            if (impDataType == ImpDataTypes.INT32 || impDataType == ImpDataTypes.INT64 || impDataType == ImpDataTypes.DOUBLE || impDataType == ImpDataTypes.DECIMAL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static ImpVar Read(BinaryReaderArray reader)
        {

            int typeInt = reader.ReadInt32();
            bool isNull = false;
            // For example, a null STRING arrives as 65536 plus the STRING code; subtracting 65536
            // restores the code and sets isNull, so no string bytes are read.
            if (typeInt >= 65536)
            {
                typeInt = typeInt - 65536;
                isNull = true;
            }
            ImpDataTypes dataType = (ImpDataTypes)typeInt;
            switch (dataType)
            {
                case ImpDataTypes.DOUBLE:
                    {
                        // A null value keeps the type's default payload and carries only the null
                        // flag.
                        ImpVariable<double> dVar = new ImpVariable<double>();

                        if (!isNull)
                        {
                            dVar.value = reader.ReadDouble();
                        }
                        else
                        {
                            dVar.setNull(true);
                        }


                        return dVar;

                    }
                case ImpDataTypes.STRING:
                    {
                        ImpVariable<String> sVar = new ImpVariable<string>();
                        if (!isNull)
                        {
                            sVar.value = reader.ReadString();
                        }
                        else
                        {
                            sVar.setNull(true);
                        }


                        return sVar;
                    }

                case ImpDataTypes.BOOLEAN:
                    {
                        ImpVariable<Boolean> boolVar = new ImpVariable<bool>();

                        if (!isNull)
                        {
                            boolVar.value = reader.ReadBoolean();
                        }
                        else
                        {
                            boolVar.setNull(true);
                        }


                        return boolVar;
                    }

                case ImpDataTypes.DATETIME:
                    {
                        ImpVariable<DateTime> dateVar = new ImpVariable<DateTime>();
                        if (!isNull)
                        {
                            // Dates travel as the Int64 from DateTime.ToBinary, and FromBinary
                            // restores both the ticks and the Kind.
                            dateVar.value = DateTime.FromBinary(reader.ReadInt64());
                        }
                        else
                        {
                            dateVar.setNull(true);
                        }


                        return dateVar;
                    }

                case ImpDataTypes.INT32:
                    {
                        ImpVariable<Int32> int32Var = new ImpVariable<Int32>();
                        if (!isNull)
                        {
                            int32Var.value = reader.ReadInt32();
                        }
                        else
                        {
                            int32Var.setNull(true);
                        }


                        return int32Var;
                    }

                case ImpDataTypes.INT64:
                    {
                        ImpVariable<Int64> int64Var = new ImpVariable<Int64>();
                        if (!isNull)
                        {
                            int64Var.value = reader.ReadInt64();
                        }
                        else
                        {
                            int64Var.setNull(true);
                        }


                        return int64Var;


                    }

                case ImpDataTypes.DECIMAL:
                    {
                        ImpVariable<decimal> decimalVar = new ImpVariable<decimal>();
                        if (!isNull)
                        {
                            decimalVar.value = reader.ReadDecimal();
                        }
                        else
                        {
                            decimalVar.setNull(true);
                        }


                        return decimalVar;
                    }

                case ImpDataTypes.GUID:
                    {
                        ImpVariable<Guid> guidVar = new ImpVariable<Guid>();
                        if (!isNull)
                        {
                            // A Guid is a fixed 16 bytes with no length prefix, in the byte order
                            // that Guid.ToByteArray produces in Write.
                            byte[] guidBytes = reader.ReadBytes(16);

                            guidVar.value = new Guid(guidBytes);
                        }
                        else
                        {
                            guidVar.setNull(true);
                        }


                        return guidVar;
                    }
                case ImpDataTypes.NULL:
                    {
                        // NULL has no payload whether or not the null bit was set.
                        ImpVariable<ImpGenericNull> nullVar = new ImpVariable<ImpGenericNull>();

                        nullVar.setValue(new ImpGenericNull());
                       
                        // This call comes after setValue because setValue clears the null flag; in
                        // the reverse order the variable would not be flagged null.
                        nullVar.setNull(true);
                        return nullVar;
                    }
                case ImpDataTypes.VECTOR:
                    {
                        ImpVariable<VectorFloat> vectorVar = new ImpVariable<VectorFloat>();

                        if (!isNull)
                        {
                            // A vector is a 32-bit element count followed by that many floats,
                            // matching Write's length-then-array layout.
                            int numElements = reader.ReadInt32();
                            VectorFloat v = new VectorFloat();
                            v.floats= reader.ReadFloats(numElements, 0);

                            vectorVar.value = v;
                        }
                        else
                        {
                            vectorVar.setNull(true);
                        }


                        return vectorVar;
                    }


            }

            // Reached for any type code without a case above, including codes left after the null
            // bit is removed.
            throw new Exception("Type not Implemented");
        }
    }
}
