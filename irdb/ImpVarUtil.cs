/*
 * Creates ImpVariable instances with a fixed default value for each handled ImpDataTypes member,
 * either returned directly or registered under a name in a shared variable dictionary. Both
 * overloads use the same defaults: an empty string, zero for the numeric types, a fixed DateTime
 * for dates, false, Guid.Empty and an empty VectorFloat. For NULL, the value is an ImpGenericNull
 * marker flagged as null. The two switches have to be kept in step when a type is added.
 */
using System;
using System.Collections.Concurrent;

namespace irdb
{
    public class ImpVarUtil
    {
        /// <summary>
        /// Adds a default-valued variable of the given type under variableName and returns TryAdd's
        /// result. The result is false when the name already exists, in which case the existing
        /// variable is left unchanged, and false for a type with no case. TryAdd is atomic, so
        /// concurrent declarations of one name succeed only once.
        /// </summary>
        public static bool declare(ConcurrentDictionary<string, ImpVar> variables, String variableName, ImpDataTypes datatype)
        {
            switch (datatype)
            {
                case ImpDataTypes.STRING:
                    ImpVariable<string> sVar = new ImpVariable<string> { value = "" };

                    return variables.TryAdd(variableName, sVar);
                case ImpDataTypes.INT32:

                    ImpVariable<int> iVar = new ImpVariable<int> { value = 0 };

                    return variables.TryAdd(variableName, iVar);
                case ImpDataTypes.INT64:
                    ImpVariable<long> lVar = new ImpVariable<long> { value = 0 };

                    return variables.TryAdd(variableName, lVar);

                case ImpDataTypes.DOUBLE:
                    ImpVariable<double> dVar = new ImpVariable<double> { value = 0 };

                    return variables.TryAdd(variableName, dVar);

                case ImpDataTypes.DECIMAL:
                    ImpVariable<decimal> deVar = new ImpVariable<decimal> { value = 0 };

                    return variables.TryAdd(variableName, deVar);


                case ImpDataTypes.DATETIME:
                    ImpVariable<DateTime> datVar = new ImpVariable<DateTime> { value = new DateTime(1900,1,1) };

                    return variables.TryAdd(variableName, datVar);
                case ImpDataTypes.BOOLEAN:
                    ImpVariable<bool> bVar = new ImpVariable<bool> { value = false };

                    return variables.TryAdd(variableName, bVar);
                case ImpDataTypes.GUID:
                    ImpVariable<Guid> gVar = new ImpVariable<Guid> { value = Guid.Empty };

                    return variables.TryAdd(variableName, gVar);
                case ImpDataTypes.NULL:
                    ImpVariable<ImpGenericNull> nullVar = new ImpVariable<ImpGenericNull> { value = new ImpGenericNull() };


                    // setNull runs after the initializer so the NULL variable is flagged null;
                    // getDataType still reports NULL because of the marker value.
                    nullVar.setNull(true);

                    return variables.TryAdd(variableName, nullVar);
                case ImpDataTypes.VECTOR:
                    ImpVariable<VectorFloat> vectorFloatVar = new ImpVariable<VectorFloat> { value = new VectorFloat() };

                    return variables.TryAdd(variableName, vectorFloatVar);
                default:
                    return false;

            }
        }

        /// <summary>
        /// Returns a fresh default-valued variable of the type, or null for a type with no case, so
        /// callers must check the result.
        /// </summary>
        public static ImpVar declare(ImpDataTypes datatype)
        {
            switch (datatype)
            {
                case ImpDataTypes.STRING:
                    ImpVariable<string> sVar = new ImpVariable<string> { value = "" };

                    return sVar;
                case ImpDataTypes.INT32:

                    ImpVariable<int> iVar = new ImpVariable<int> { value = 0 };

                    return iVar;
                case ImpDataTypes.INT64:
                    ImpVariable<long> lVar = new ImpVariable<long> { value = 0 };

                    return lVar;

                case ImpDataTypes.DOUBLE:
                    ImpVariable<double> dVar = new ImpVariable<double> { value = 0 };

                    return dVar;

                case ImpDataTypes.DECIMAL:
                    ImpVariable<decimal> deVar = new ImpVariable<decimal> { value = 0 };

                    return deVar;


                case ImpDataTypes.DATETIME:
                    ImpVariable<DateTime> datVar = new ImpVariable<DateTime> { value = new DateTime(1900, 1, 1) };

                    return datVar;
                case ImpDataTypes.BOOLEAN:
                    ImpVariable<bool> bVar = new ImpVariable<bool> { value = false };

                    return bVar;
                case ImpDataTypes.GUID:
                    ImpVariable<Guid> gVar = new ImpVariable<Guid> { value = Guid.Empty };

                    return gVar;
                case ImpDataTypes.NULL:
                    ImpVariable<ImpGenericNull> nullVar = new ImpVariable<ImpGenericNull> { value = new ImpGenericNull() };


                    nullVar.setNull(true);

                    return nullVar;

                case ImpDataTypes.VECTOR:
                    ImpVariable<VectorFloat> vectorFloatVar = new ImpVariable<VectorFloat> { value = new VectorFloat() };

                    return vectorFloatVar;
                default:
                    return null;

            }
        }
    }
}
