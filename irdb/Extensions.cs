/*
 * Extension methods on the ExpData enum sort expression result types into families (numeric,
 * integer, floating, decimal, date, guid, boolean, nullable) and work out the type that results
 * when two expressions meet. canCombine answers whether two types are compatible, and combine
 * computes the merged type by routing each family to its own combine helper. The numeric helper
 * strips nullability with removeNullableType, picks one base type and re-applies nullability with
 * constructDatatype. The remaining methods map an ExpData to C# type names, an ImpVariable
 * instance or a cast operator, and map a DataTypes column type to its ExpData. The only shared
 * state read is the static InMemoryDatabase.disableThreeValueLogic flag.
 */
using System;

namespace irdb
{
    /// <summary>
    /// Stateless helpers; every method is a pure function of its arguments except
    /// requiresBoolNullLogic, which also reads a static flag.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// True for both the plain and nullable forms of byte, short, int, long, decimal, single
        /// and double. The set is exactly the union of IsInteger, IsFloat and IsDecimal, so a new
        /// numeric value has to be added here as well as in the matching narrower check.
        /// </summary>
        public static bool IsNumeric(this ExpData expData)
        {
            switch(expData)
            {
                case(ExpData.BYTE):
                case(ExpData.SHORT):
                case(ExpData.INT):
                case(ExpData.LONG):
                case(ExpData.DECIMAL):
                case(ExpData.SINGLE):
                case(ExpData.DOUBLE):
                case(ExpData.BYTE_NULL):
                case(ExpData.SHORT_NULL):
                case(ExpData.INT_NULL):
                case(ExpData.LONG_NULL):
                case(ExpData.DECIMAL_NULL):
                case(ExpData.SINGLE_NULL):
                case(ExpData.DOUBLE_NULL):
                    return true;
                default:
                    return false;
            }
            
        }

        /// <summary>
        /// Decimal is kept apart from IsInteger and IsFloat, so callers can tell exact decimal
        /// arithmetic from the integer and floating groups.
        /// </summary>
        public static bool IsDecimal(this ExpData expData)
        {
            return (expData == ExpData.DECIMAL || expData == ExpData.DECIMAL_NULL);
        }


        public static bool IsByte(this ExpData expData)
        {
            return (expData == ExpData.BYTE || expData == ExpData.BYTE_NULL);
        }

        public static bool IsShort(this ExpData expData)
        {
            return (expData == ExpData.SHORT || expData == ExpData.SHORT_NULL);
        }

        /// <summary>
        /// Matches only the NULL literal type, not the nullable variants such as INT_NULL.
        /// </summary>
        public static bool IsNull(this ExpData expData)
        {
            return (expData == ExpData.NULL);
        }

        

        /// <summary>
        /// Integer family in both plain and nullable forms; decimal and the floating types are
        /// excluded.
        /// </summary>
        public static bool IsInteger(this ExpData expData)
        {
            switch( expData)
            {
                case (ExpData.BYTE):
                case (ExpData.SHORT):
                case (ExpData.INT):
                case (ExpData.LONG):
                case (ExpData.BYTE_NULL):
                case (ExpData.SHORT_NULL):
                case (ExpData.INT_NULL):
                case (ExpData.LONG_NULL):
                    return true;
                default:
                    return false;            
            }
        }

        /// <summary>
        /// Single and double in both forms; decimal is not counted as floating.
        /// </summary>
        public static bool IsFloat(this ExpData expData)
        {
            switch(expData)
            {
                case (ExpData.SINGLE):
                case (ExpData.DOUBLE):
                case (ExpData.SINGLE_NULL):
                case (ExpData.DOUBLE_NULL):
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsDate(this ExpData expData)
        {
            switch (expData)
            {
                case (ExpData.DATE):
                case (ExpData.DATE_NULL):
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// There is no nullable vector form, so only VECTOR_FLOAT matches.
        /// </summary>
        public static bool IsVector(this ExpData expData)
        {
            return (expData == ExpData.VECTOR_FLOAT);
        }

        public static bool IsGuid(this ExpData expData)
        {
            switch (expData)
            {
                case (ExpData.GUID):
                case (ExpData.GUID_NULL):
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Compatibility test that combine mirrors. A pair is accepted when the types are equal,
        /// both sit in the same family, or either side is the NULL literal. For example INT with
        /// DOUBLE_NULL passes the numeric test, and STRING with NULL passes the last test, while
        /// STRING with INT returns false.
        /// </summary>
        public static bool canCombine(this ExpData expData, ExpData otherData)
        {
            // Equality comes first, so types with no family check, such as STRING, BYTE_ARRAY or
            // VECTOR_FLOAT, combine only with themselves or with NULL.
            if (expData == otherData)
                return true;

            if (expData.IsNumeric() && otherData.IsNumeric())
                return true;

            if (expData.isBooleanType() && otherData.isBooleanType())
                return true;

            if (expData.IsDate() && otherData.IsDate())
                return true;

            if (expData.IsGuid() && otherData.IsGuid())
                return true;

            // The NULL literal is compatible with any type, because combine passes the other side
            // through unchanged.
            if (expData == ExpData.NULL || otherData == ExpData.NULL)
                return true;

            return false;
        }

        public static bool isBooleanType(this ExpData expData)
        {
            return (expData == ExpData.BOOLEAN || expData == ExpData.BOOLEAN_NULL);
        }

        /// <summary>
        /// Only the seven nullable numeric values; it is a subset of isNullableType, which also
        /// covers guid, boolean and date.
        /// </summary>
        public static bool isNullableNumericType(this ExpData expData)
        {
            switch(expData)
            {
                case (ExpData.BYTE_NULL):
                case (ExpData.SHORT_NULL):
                case (ExpData.INT_NULL):
                case (ExpData.LONG_NULL):
                case (ExpData.DECIMAL_NULL):
                case (ExpData.SINGLE_NULL):
                case (ExpData.DOUBLE_NULL):
                    return true;
                default:
                    return false;
            }
        }



        /// <summary>
        /// This list has to match the cases in removeNullableType, because that method throws for
        /// any value accepted here that it cannot strip.
        /// </summary>
        public static bool isNullableType(this ExpData expData)
        {
            switch(expData)
            {
                case (ExpData.BYTE_NULL):
                case (ExpData.SHORT_NULL):
                case (ExpData.INT_NULL):
                case (ExpData.LONG_NULL):
                case (ExpData.DECIMAL_NULL):
                case (ExpData.SINGLE_NULL):
                case (ExpData.DOUBLE_NULL):
                case(ExpData.GUID_NULL):
                case(ExpData.BOOLEAN_NULL):
                case(ExpData.DATE_NULL):
                    return true;
                default:
                    return false;
            }
        }




        /// <summary>
        /// Decides whether a comparison involving this type may produce an unknown result. It holds
        /// for every nullable type and for STRING, but only while
        /// InMemoryDatabase.disableThreeValueLogic is false; setting that flag makes every type
        /// report false.
        /// </summary>
        public static bool requiresBoolNullLogic(this ExpData expData)
        {
            // Every nullable numeric type is also in isNullableType, so the condition is
            // effectively "nullable or STRING, and three-value logic enabled".
            return 
                ((expData.isNullableNumericType()
                || expData.isNullableType()
                || expData == ExpData.STRING) && (InMemoryDatabase.disableThreeValueLogic == false 
                ));
        }



        /// <summary>
        /// Plain, non-nullable scalar types; GUID, STRING, and every nullable form return false.
        /// </summary>
        public static bool isNonStringBasicType(this ExpData expData)
        {
            switch(expData)
            {
                case (ExpData.BOOLEAN):
                case (ExpData.DATE):
                case (ExpData.BYTE):
                case (ExpData.SHORT):
                case (ExpData.INT):
                case (ExpData.LONG):
                case (ExpData.DECIMAL):
                case (ExpData.SINGLE):
                case (ExpData.DOUBLE):
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Numeric merge, for callers that have already checked that both sides are numeric.
        /// Non-numeric input is not rejected: removeNullableType returns it unchanged and it takes
        /// part in the comparison.
        /// </summary>
        public static ExpData combineNumericType(this ExpData type1, ExpData type2)
        {
            // Nullability is recorded before stripping, because the result is nullable if either
            // input was. INT with LONG_NULL gives a nullable result.
            bool isNullable = (type1.isNullableNumericType()) || (type2.isNullableNumericType());
            // Both sides are reduced to their plain forms so the comparison below ranks base types
            // and not their nullable variants.
            type1 = type1.removeNullableType();
            type2 = type2.removeNullableType();
            // The base type with the larger underlying enum value wins, so the declaration order
            // of ExpData decides the widening. Reordering the enum changes every numeric merge.
            // For equal bases, such as INT and INT_NULL, type2 is kept, which is the same base.
            type1 = (((int)type1)>((int)type2))? type1 : type2;                 
            // Re-applies nullability. For example INT_NULL with LONG: the flag is true, the bases
            // INT and LONG are compared by enum value, and the winner comes back in its nullable
            // form.
            return type1.constructDatatype(isNullable);

        }

        /// <summary>
        /// Inputs are assumed to be boolean; any pair without BOOLEAN_NULL returns BOOLEAN,
        /// whatever the types.
        /// </summary>
        public static ExpData combineBooleanType(this ExpData type1, ExpData type2)
        {
            if (type1 == ExpData.BOOLEAN_NULL || type2 == ExpData.BOOLEAN_NULL)
                return ExpData.BOOLEAN_NULL;
            return ExpData.BOOLEAN;
        }


        /// <summary>
        /// Same pattern as combineBooleanType: DATE_NULL on either side makes the result nullable,
        /// and the inputs are not checked to be dates.
        /// </summary>
        public static ExpData combineDateType(this ExpData type1, ExpData type2)
        {
            if (type1 == ExpData.DATE_NULL || type2 == ExpData.DATE_NULL)
                return ExpData.DATE_NULL;
            return ExpData.DATE;
        }

        /// <summary>
        /// Result type of a condition. It is plain BOOLEAN unless isInNot is set and at least one
        /// operand can be unknown under three-value logic, in which case BOOLEAN_NULL lets the
        /// unknown state propagate.
        /// </summary>
        public static ExpData getWhereType(this ExpData type1, ExpData type2, bool isInNot)
        {
            ExpData returnType = ExpData.BOOLEAN;
            // When isInNot is false, the operand types are never examined and BOOLEAN is returned.
            if (isInNot && (type1.requiresBoolNullLogic() || type2.requiresBoolNullLogic()))
            {
                returnType = ExpData.BOOLEAN_NULL;
            }

            return returnType;
        }

        /// <summary>
        /// Inputs are assumed to be guids; GUID_NULL on either side makes the result GUID_NULL.
        /// </summary>
        public static ExpData combineGuidType(this ExpData type1, ExpData type2)
        {
            if (type1 == ExpData.GUID_NULL || type2 == ExpData.GUID_NULL)
                return ExpData.GUID_NULL;
            return ExpData.GUID;
        }




        /// <summary>
        /// Maps a nullable type to its plain form and returns every other value, including STRING,
        /// NULL and UNDEF, unchanged.
        /// </summary>
        public static ExpData removeNullableType(this ExpData expData)
        {
            // This early return keeps non-nullable values away from the throwing default case
            // below.
            if (expData.isNullableType() == false)
                return expData;

            switch(expData)
            {
                case (ExpData.BYTE_NULL):
                    return ExpData.BYTE;
                case (ExpData.SHORT_NULL):
                    return ExpData.SHORT;
                case (ExpData.INT_NULL):
                    return ExpData.INT;
                case (ExpData.LONG_NULL):
                    return ExpData.LONG;
                case (ExpData.DECIMAL_NULL):
                    return ExpData.DECIMAL;
                case (ExpData.SINGLE_NULL):
                    return ExpData.SINGLE;
                case (ExpData.DOUBLE_NULL):
                    return ExpData.DOUBLE;
                case (ExpData.BOOLEAN_NULL):
                    return ExpData.BOOLEAN;
                case (ExpData.GUID_NULL):
                    return ExpData.GUID;
                case (ExpData.DATE_NULL):
                    return ExpData.DATE;
                default:
                    // Reachable only if isNullableType accepts a value that has no case in this
                    // switch, so the two lists have to change together.
                    throw new Exception("Could not find datatype in ExpData.removeNullableType() ");
            }    
        }




        /// <summary>
        /// Inverse of removeNullableType when isNullable is true. A false flag returns the input as
        /// it is, even if it is already nullable; it never strips.
        /// </summary>
        public static ExpData constructDatatype(this ExpData expData, bool isNullable)
        {
            // Passing false never turns INT_NULL back into INT; callers that need the plain form
            // must call removeNullableType.
            if (isNullable == false)
                return expData;

            switch (expData)
            {
                case (ExpData.BYTE):
                    return ExpData.BYTE_NULL;
                case (ExpData.SHORT):
                    return ExpData.SHORT_NULL;
                case (ExpData.INT):
                    return ExpData.INT_NULL;
                case (ExpData.LONG):
                    return ExpData.LONG_NULL;
                case (ExpData.DECIMAL):
                    return ExpData.DECIMAL_NULL;
                case (ExpData.SINGLE):
                    return ExpData.SINGLE_NULL;
                case (ExpData.DOUBLE):
                    return ExpData.DOUBLE_NULL;
                case(ExpData.BOOLEAN):
                    return ExpData.BOOLEAN_NULL;
                case(ExpData.DATE):
                    return ExpData.DATE_NULL;
                case(ExpData.GUID):
                    return ExpData.GUID_NULL;
                // Types with no nullable partner (STRING, BYTE_ARRAY, VECTOR_FLOAT, NULL,
                // COMPOUND, UNDEF) and values that are already nullable are returned unchanged.
                default:
                    return expData;              
            }  
        }


        /// <summary>
        /// Maps a column's DataTypes value to an expression type. The result is always a
        /// non-nullable form, so callers that need a nullable column type pass it through
        /// constructDatatype.
        /// </summary>
        public static ExpData getExpData(this DataTypes datatype)
        {
            ExpData expType = ExpData.UNDEF;
            switch (datatype)
            {
                case (DataTypes.GUID):
                    expType = ExpData.GUID;
                    break;
                case (DataTypes.STRING):
                    expType = ExpData.STRING;
                    break;
                case (DataTypes.INT32):
                    expType = ExpData.INT;
                    break;
                case (DataTypes.INT16):
                    expType = ExpData.SHORT;
                    break;
                case (DataTypes.BYTE):
                    expType = ExpData.BYTE;
                    break;
                case (DataTypes.BOOLEAN):
                    expType = ExpData.BOOLEAN;
                    break;
                case (DataTypes.BYTE_ARRAY):
                    expType = ExpData.BYTE_ARRAY;
                    break;
                // A row version is handled as a 64-bit integer in expressions.
                case (DataTypes.INT64):
                case (DataTypes.ROW_VERSION):
                    expType = ExpData.LONG;
                    break;
                // FLOAT and SINGLE both map to the 32-bit SINGLE expression type.
                case (DataTypes.FLOAT):
                case (DataTypes.SINGLE):
                    expType = ExpData.SINGLE;
                    break;
                case (DataTypes.DOUBLE):
                    expType = ExpData.DOUBLE;
                    break;
                case (DataTypes.DECIMAL):
                    expType = ExpData.DECIMAL;
                    break;
                case (DataTypes.DATETIME):
                    expType = ExpData.DATE;
                    break;
                case (DataTypes.COMPOUND):
                    expType = ExpData.COMPOUND;
                    break;
                case (DataTypes.VECTOR_FLOAT):
                    expType = ExpData.VECTOR_FLOAT;
                    break;
                // Any DataTypes value without a case yields UNDEF instead of throwing.
                default:
                    expType = ExpData.UNDEF;
                    break;
            }
            return expType;
        }


        /// <summary>
        /// Computes the merged type of two operands, returning UNDEF where canCombine would return
        /// false. The NULL checks run first, so NULL with DECIMAL gives DECIMAL and NULL with NULL
        /// gives NULL.
        /// </summary>
        public static ExpData combine(this ExpData expData, ExpData otherData)
        {
            if (otherData == ExpData.NULL)
                return expData;
            if (expData == ExpData.NULL)
                return otherData;
            // Identical types return themselves, which is the only path that merges STRING,
            // BYTE_ARRAY, VECTOR_FLOAT or COMPOUND.
            if (expData == otherData)
                return expData;
            // Each family check sends both operands to that family's helper. The helpers do not
            // check their inputs, so these guards are what keep them correct.
            if (expData.isBooleanType() && otherData.isBooleanType())
                return expData.combineBooleanType(otherData);
            if (expData.IsNumeric() && otherData.IsNumeric())
                return expData.combineNumericType(otherData);
            if (expData.IsDate() && otherData.IsDate())
                return expData.combineDateType(otherData);
            if (expData.IsGuid() && otherData.IsGuid())
                return expData.combineGuidType(otherData);
            // Mixed families, such as STRING with INT, give UNDEF, which callers can check for as
            // a signal of incompatible operands.
            return ExpData.UNDEF;
        }

        /// <summary>
        /// C# type name with the nullable marker dropped. BYTE and BYTE_NULL both give "byte".
        /// Unmatched values fall back to "double".
        /// </summary>
        public static string getDataTypeCSWithoutNullable(this ExpData expData)
        {
            string dataType = "";
            switch (expData)
            {
                case ExpData.STRING:
                    dataType = "String";
                    break;
                case ExpData.BYTE:
                case ExpData.BYTE_NULL:
                    dataType = "byte";
                    break;
                case ExpData.BYTE_ARRAY:
                    dataType = "byte[]";
                    break;
                case ExpData.SHORT:
                case ExpData.SHORT_NULL:
                    dataType = "short";
                    break;
                case ExpData.INT:
                case ExpData.INT_NULL:
                    dataType = "int";
                    break;
                case ExpData.LONG:
                case ExpData.LONG_NULL:
                    dataType = "long";
                    break;
                case ExpData.SINGLE:
                case ExpData.SINGLE_NULL:
                    dataType = "float";
                    break;
                case ExpData.DOUBLE:
                case ExpData.DOUBLE_NULL:
                    dataType = "double";
                    break;
                case ExpData.DATE:
                case ExpData.DATE_NULL:
                    dataType = "double";
                    break;
                case ExpData.BOOLEAN:
                case ExpData.BOOLEAN_NULL:
                    dataType = "bool";
                    break;
                case ExpData.DECIMAL:
                case ExpData.DECIMAL_NULL:
                    dataType = "decimal";
                    break;
                case ExpData.GUID:
                case ExpData.GUID_NULL:
                    dataType = "Guid";
                    break;
                default:
                    dataType = "double";
                    break;
            }


            return (dataType);
        }

        /// <summary>
        /// Creates an ImpVariable whose generic argument holds values of this type. Byte and short
        /// widen to int, single widens to double, and a vector is held as a string.
        /// </summary>
        public static ImpVar constructImpVar(this ExpData expData)
        {
            switch (expData)
            {
                case ExpData.STRING:
                    return (new ImpVariable<string>());
                case ExpData.BYTE:
                case ExpData.BYTE_NULL:
                    return (new ImpVariable<int>());
                // BYTE_ARRAY is the only case that returns null, so callers must check for null
                // before using the result.
                case ExpData.BYTE_ARRAY:
                    return null;
                case ExpData.SHORT:
                case ExpData.SHORT_NULL:
                    return (new ImpVariable<int>());
                case ExpData.INT:
                case ExpData.INT_NULL:
                    return (new ImpVariable<int>());
                case ExpData.LONG:
                case ExpData.LONG_NULL:
                    return (new ImpVariable<long>());
                case ExpData.SINGLE:
                case ExpData.SINGLE_NULL:
                    return (new ImpVariable<double>());
                case ExpData.DOUBLE:
                case ExpData.DOUBLE_NULL:
                    return (new ImpVariable<double>());
                case ExpData.DATE:
                case ExpData.DATE_NULL:
                    return (new ImpVariable<DateTime>());
                case ExpData.BOOLEAN:
                case ExpData.BOOLEAN_NULL:
                    return (new ImpVariable<bool>());
                case ExpData.DECIMAL:
                case ExpData.DECIMAL_NULL:
                    return (new ImpVariable<decimal>());
                case ExpData.GUID:
                case ExpData.GUID_NULL:
                    return (new ImpVariable<Guid>());
                case ExpData.VECTOR_FLOAT:
                    return (new ImpVariable<string>());
                // The NULL literal, and any value with no case such as UNDEF or COMPOUND, gets a
                // double-typed variable.
                case ExpData.NULL:
                    return (new ImpVariable<double>());
                default:
                    return (new ImpVariable<double>());
            }

        }

        /// <summary>
        /// Fully qualified .NET type name, used for both the plain and nullable forms of each type.
        /// </summary>
        public static string getDataTypeVerbose(this ExpData expData)
        {
            string dataType = "";
            switch (expData)
            {
                case ExpData.STRING:
                    dataType = "System.String";
                    break;
                case ExpData.BYTE:
                case ExpData.BYTE_NULL:
                    dataType = "System.Byte";
                    break;
                case ExpData.BYTE_ARRAY:
                    dataType = "System.Byte[]";
                    break;
                case ExpData.SHORT:
                case ExpData.SHORT_NULL:
                    dataType = "System.Int16";
                    break;
                case ExpData.INT:
                case ExpData.INT_NULL:
                    dataType = "System.Int32";
                    break;
                case ExpData.LONG:
                case ExpData.LONG_NULL:
                    dataType = "System.Int64";
                    break;
                case ExpData.DECIMAL:
                case ExpData.DECIMAL_NULL:
                    dataType = "System.Decimal";
                    break;
                case ExpData.SINGLE:
                case ExpData.SINGLE_NULL:
                    dataType = "System.Single";
                    break;
                case ExpData.DOUBLE:
                case ExpData.DOUBLE_NULL:
                    dataType = "System.Double";
                    break;
                case ExpData.DATE:
                case ExpData.DATE_NULL:
                    dataType = "System.DateTime";
                    break;
                case ExpData.GUID:
                case ExpData.GUID_NULL:
                    dataType = "System.Guid";
                    break;
                case ExpData.BOOLEAN:
                case ExpData.BOOLEAN_NULL:
                    dataType = "System.Boolean";
                    break;
                case ExpData.VECTOR_FLOAT:
                    dataType = "System.Float[]";
                    break;
                default:
                    dataType = "UKNOWN TYPE";
                    break;
            }


            return (dataType);
        }

        /// <summary>
        /// Picks the FuncOp_1P cast operator that converts a value to this type. Nullable and plain
        /// forms share one operator.
        /// </summary>
        public static FuncOp_1P getConversionFunction(this ExpData expData)
        {
            // The default stays CAST_NUM_AS_DOUBLE for any value without a case, such as NULL,
            // UNDEF, BYTE_ARRAY or COMPOUND.
            FuncOp_1P castComp = FuncOp_1P.CAST_NUM_AS_DOUBLE;
            switch (expData)
            {

                case ExpData.BYTE:
                case ExpData.BYTE_NULL:
                    castComp = FuncOp_1P.CAST_NUM_AS_BYTE;
                    break;
				case ExpData.SHORT:
				case ExpData.SHORT_NULL:
					castComp = FuncOp_1P.CAST_NUM_AS_SHORT;
					break;
				case ExpData.INT:
				case ExpData.INT_NULL:
					castComp = FuncOp_1P.CAST_NUM_AS_INT;
					break;
				case ExpData.LONG:
				case ExpData.LONG_NULL:
					castComp = FuncOp_1P.CAST_NUM_AS_LONG;
					break;
				case ExpData.DECIMAL:
				case ExpData.DECIMAL_NULL:
					castComp = FuncOp_1P.CAST_NUM_AS_DECIMAL;
					break;
                case ExpData.SINGLE:
                case ExpData.SINGLE_NULL:
                    castComp = FuncOp_1P.CAST_NUM_AS_SINGLE;
                    break;
                case ExpData.DOUBLE:
                case ExpData.DOUBLE_NULL:
                    castComp = FuncOp_1P.CAST_NUM_AS_DOUBLE;
                    break;
                    // STRING has only a plain form here, so CSTR is chosen for STRING alone.
                    case (ExpData.STRING):
                    castComp = FuncOp_1P.CSTR;
                    break;
                case ExpData.DATE:
                case ExpData.DATE_NULL:
                    castComp = FuncOp_1P.CDATE;
                    break;
                case ExpData.BOOLEAN:
                case ExpData.BOOLEAN_NULL:
                    castComp = FuncOp_1P.CAST_AS_BOOL;
                    break;
                case ExpData.GUID:
                case ExpData.GUID_NULL:
                    castComp = FuncOp_1P.CAST_AS_UNIQUEIDENTIFIER;
                    break;
                case ExpData.VECTOR_FLOAT:
                    castComp = FuncOp_1P.CAST_AS_VECTOR;
                    break;
            }
            return (castComp);
        }


        /// <summary>
        /// C# type name that keeps nullability: each nullable variant gets a trailing "?", for
        /// example INT_NULL gives "int?". Unmatched values fall back to "double".
        /// </summary>
        public static string getDataTypeCS(this ExpData expData)
        {
            string dataType = "";
            switch (expData)
            {
                case ExpData.STRING:
                    dataType = "String";
                    break;
                case ExpData.BYTE:
                    dataType = "byte";
                    break;
                case ExpData.BYTE_NULL:
                    dataType = "byte?";
                    break;
                case ExpData.BYTE_ARRAY:
                    dataType = "byte[]";
                    break;
                case ExpData.SHORT:
                    dataType = "short";
                    break;
                case ExpData.SHORT_NULL:
                    dataType = "short?";
                    break;
                case ExpData.INT:
                    dataType = "int";
                    break;
                case ExpData.INT_NULL:
                    dataType = "int?";
                    break;
                case ExpData.LONG:
                    dataType = "long";
                    break;
                case ExpData.LONG_NULL:
                    dataType = "long?";
                    break;
                case ExpData.DECIMAL:
                    dataType = "decimal";
                    break;
                case ExpData.DECIMAL_NULL:
                    dataType = "decimal?";
                    break;
                case ExpData.SINGLE:
                    dataType = "float";
                    break;
                case ExpData.SINGLE_NULL:
                    dataType = "float?";
                    break;
                case ExpData.DOUBLE:
                    dataType = "double";
                    break;
                case ExpData.DOUBLE_NULL:
                    dataType = "double?";
                    break;
                case ExpData.DATE:
                    dataType = "double";
                    break;
                case ExpData.DATE_NULL:
                    dataType = "double?";
                    break;
                case ExpData.BOOLEAN:
                    dataType = "bool";
                    break;
                case ExpData.BOOLEAN_NULL:
                    dataType = "bool?";
                    break;
                case ExpData.GUID:
                    dataType = "Guid";
                    break;
                case ExpData.GUID_NULL:
                    dataType = "Guid?";
                    break;
                case ExpData.VECTOR_FLOAT:
                    dataType = "VectorFloat";
                    break;
                default:
                    dataType = "double";
                    break;
            }


            return (dataType);
        }


    }
}
