/*
 * Turns the non-parenthesised list functions (CREATE_VECTOR, AGINGBUCKET, CONCAT, MAXLIST,
 * MINLIST) into C# source text, checks their parameter types, and supplies the static runtime
 * helpers that the generated text calls. compileExpData checks each argument expression and works
 * out the function's result type, and getCodeFragment then emits a call such as
 * FuncOp_NP_Extensions.MaxList(...) built from each argument's own code fragment. The MaxList,
 * MinList, ConcatIRDB, AddStrings, agingBucket and createVector helpers do the work at query time,
 * with one overload per nullable primitive so the emitted call binds by its argument types. The
 * file also holds a default local-disk GenericFileIO, a pass that marks GROUP BY keys made
 * redundant by a unique column of the same table alias, and a container that merges grouping sets
 * into one list of distinct keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;


namespace irdb
{
    public static class FuncOp_NP_Extensions
    {

/// <summary>
/// Builds the C# call text for one function node by joining the code fragments of
/// funcExpression.p2_list, each generated with the same db and q. Any FuncOp_NP value not handled
/// by the switch returns an empty string.
/// </summary>
public static string getCodeFragment(
this FuncOp_NP func, InMemoryDatabase db, InMemoryQuery q, Expression funcExpression)
{
    string codeFragment = "";
    switch (func)
    {
        case FuncOp_NP.CREATE_VECTOR:
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The first argument gets its (float) cast here, and each later one gets it with
                // its comma, so every argument goes to the params float[] of createVector.
                sb.Append(@"FuncOp_NP_Extensions.createVector((float)");
                var expData = funcExpression.expData;
                int c = 0;
                foreach (Expression p in funcExpression.p2_list)
                {
                    if (c > 0)
                    {
                        sb.Append(",(float)");
                    }
                    sb.Append(p.getCodeFragment(db, q, false));
                    c++;
                }
                sb.Append(")");
                codeFragment = sb.ToString();
                break;
            }
        case FuncOp_NP.AGINGBUCKET:
            {
                // The first argument is cast to int because it is the bucket number. The remaining
                // arguments are cast to decimal or double to choose between the two agingBucket
                // overloads.
                codeFragment = "FuncOp_NP_Extensions.agingBucket((int)";
                var expData = funcExpression.expData;
                string paramCast = null;
                // Only a DECIMAL function type selects decimal arithmetic; any other numeric type
                // is emitted as double.
                if (expData == ExpData.DECIMAL)
                {
                    paramCast = ",(decimal)";
                }
                else
                {
                    paramCast = ",(double)";
                }
                int c = 0;
                foreach (Expression p in funcExpression.p2_list)
                {
                    if (c > 0)
                    {
                        codeFragment = codeFragment + paramCast;
                    }
                    codeFragment = codeFragment + p.getCodeFragment(db, q, false);
                    c++;
                }
                codeFragment = codeFragment + ")";
                break;
            }
        case FuncOp_NP.CONCAT:
            {
                // For two arguments this yields FuncOp_NP_Extensions.ConcatIRDB(X,Y), where X and
                // Y are the string-converted argument fragments.
                System.Text.StringBuilder sb = new System.Text.StringBuilder("FuncOp_NP_Extensions.ConcatIRDB(");
                string delimiterCode = ",";
                int c = 0;
                foreach (Expression p in funcExpression.p2_list)
                {
                    var fragment = p.getCodeFragment(db, q, false);
                    // Each argument is wrapped in parentheses and passed, with its own data type,
                    // to Util.genCSTRCodeFragment, so every value reaches ConcatIRDB as one of its
                    // string parameters.
                    var stringifiedFragment = Util.genCSTRCodeFragment(p.expData, "(" + fragment + ")");
                    if (c > 0)
                    {
                        sb.Append(delimiterCode);
                    }
                    sb.Append(stringifiedFragment);
                    c++;
                }

                sb.Append(")");
                codeFragment = sb.ToString();
                break;
            }
        case FuncOp_NP.MAXLIST:
        case FuncOp_NP.MINLIST:
            {
                string name = "Max";
                if (func == FuncOp_NP.MINLIST)
                {
                    name = "Min";
                }
                var expData = funcExpression.expData;
                // Strings and nullable types call the non-generic overloads, chosen by argument
                // type, which skip null elements. Non-nullable types use the generic
                // IComparable<T> version with an explicit type argument.
                if ((expData == ExpData.STRING) || expData.isNullableType())
                {
                    codeFragment = @"FuncOp_NP_Extensions." + name + "List" + "(";
                }
                else
                {
                    codeFragment = @"FuncOp_NP_Extensions." + name + "List<" + expData.getDataTypeCS() + ">(";
                }

                int i = 0;
                foreach (Expression p in funcExpression.p2_list)
                {
                    if (i > 0)
                    {
                        codeFragment = codeFragment + ",";
                    }
                    // Every argument is cast to the function's own result type, so mixed numeric
                    // inputs all match a single overload. For example, two arguments give
                    // Name((T)(a),(T)(b)).
                    codeFragment = codeFragment + "(" + expData.getDataTypeCS() + ")(" + p.getCodeFragment(db, q, false) + ")";

                    i++;
                }
                codeFragment = codeFragment + ")";
                break;
            }
    }
    return codeFragment;
}

/// <summary>
/// Needs at least one argument, because inputList[0] on an empty array throws
/// IndexOutOfRangeException. When values are equal the earliest one is kept, since only a strictly
/// greater CompareTo result replaces it.
/// </summary>
public static T MaxList<T>(params T[] inputList) where T : IComparable<T>
{
    T maxValueInArray = inputList[0];
    for (int index = 1; index < inputList.Length; index++)
    {
        if (inputList[index].CompareTo(maxValueInArray) > 0)
        {
            maxValueInArray = inputList[index];
        }
    }
    return maxValueInArray;
}

/// <summary>
/// Mirror of the generic MaxList: the first argument seeds the result, and only a strictly smaller
/// CompareTo result replaces it.
/// </summary>
public static T MinList<T>(params T[] inputList) where T : IComparable<T>
{            
    T minValueInArray = inputList[0];
    for (int index = 1; index < inputList.Length; index++)
    {
        if (inputList[index].CompareTo(minValueInArray) < 0)
        {
            minValueInArray = inputList[index];
        }
    }
    return minValueInArray;
}

/// <summary>
/// Compares with the database-wide InMemoryDatabase.sComparer, so string ordering here matches the
/// rest of the engine. The first element seeds the result whatever its value.
/// </summary>
public static string MaxList(params string[] inputList)
{
    string maxValueInArray = inputList[0];
    string elementValue = null;
    StringComparer comparer = InMemoryDatabase.sComparer;
    for (int index = 1; index<inputList.Length; index++)
    {
        elementValue = inputList[index];
        // Null elements after the first are skipped and never compared.
        if (elementValue != null)
        {
            if (comparer.Compare(elementValue, maxValueInArray) > 0)
            {
                maxValueInArray = inputList[index];
            }
        }

    }
    return maxValueInArray;
}

public static string MinList(params string[] inputList)
{
    string minValueInArray = inputList[0];
    string elementValue = null;
    StringComparer comparer = InMemoryDatabase.sComparer;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (elementValue != null)
        {
            if (comparer.Compare(elementValue,minValueInArray) < 0)
            {
                minValueInArray = inputList[index];
            }
        }
    }
    return minValueInArray;
}

/// <summary>
/// Nulls are ignored unless every element is null. A null seed takes the next element, and a
/// non-null element replaces the seed only when strictly greater. For {null, 3, 7}: index 1 sets
/// max to 3, and 3 &gt; 3 fails; index 2 gives 7 &gt; 3, so the result is 7. For {5, null, 2} the
/// result is 5.
/// </summary>
public static int? MaxList(params int?[] inputList)
{
    int? maxValueInArray = inputList[0];
    int? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        // Adopting the element while the seed is null lets the first non-null value become the
        // seed. The comparison that follows is then against that same value and does not change
        // it.
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        if (elementValue!=null)
        {
            if (elementValue > maxValueInArray)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

/// <summary>
/// Same null handling as the int? MaxList, with the comparison reversed. For {null, 4, 1} the
/// result is 1, and for all nulls it is null.
/// </summary>
public static int? MinList(params int?[] inputList)
{
    int? minValueInArray = inputList[0];
    int? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue < minValueInArray)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

/// <summary>
/// The long?, short?, byte?, float?, double? and decimal? overloads repeat the int? logic exactly,
/// so overload resolution on the cast arguments picks the matching one.
/// </summary>
public static long? MaxList(params long?[] inputList)
{
    long? maxValueInArray = inputList[0];
    long? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        if (elementValue!=null)
        {
            if (elementValue > maxValueInArray)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

public static long? MinList(params long?[] inputList)
{
    long? minValueInArray = inputList[0];
    long? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue < minValueInArray)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

public static short? MaxList(params short?[] inputList)
{
    short? maxValueInArray = inputList[0];
    short? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue > maxValueInArray)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

public static short? MinList(params short?[] inputList)
{
    short? minValueInArray = inputList[0];
    short? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue < minValueInArray)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

public static byte? MaxList(params byte?[] inputList)
{
    byte? maxValueInArray = inputList[0];
    byte? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue > maxValueInArray)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

public static byte? MinList(params byte?[] inputList)
{
    byte? minValueInArray = inputList[0];
    byte? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue < minValueInArray)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

/// <summary>
/// With float and double, every comparison involving NaN is false, so a NaN seed is never replaced
/// and a later NaN is never chosen.
/// </summary>
public static float? MaxList(params float?[] inputList)
{
    float? maxValueInArray = inputList[0];
    float? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue > maxValueInArray)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

public static float? MinList(params float?[] inputList)
{
    float? minValueInArray = inputList[0];
    float? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue < minValueInArray)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

public static double? MaxList(params double?[] inputList)
{
    double? maxValueInArray = inputList[0];
    double? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue > maxValueInArray)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

public static double? MinList(params double?[] inputList)
{
    double? minValueInArray = inputList[0];
    double? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue < minValueInArray)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

public static decimal? MaxList(params decimal?[] inputList)
{
    decimal? maxValueInArray = inputList[0];
    decimal? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue > maxValueInArray)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

public static decimal? MinList(params decimal?[] inputList)
{
    decimal? minValueInArray = inputList[0];
    decimal? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        if (elementValue != null)
        {
            if (elementValue < minValueInArray)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

/// <summary>
/// bool? is compared with CompareTo, where false sorts before true, so MaxList returns true if any
/// element is true. The else-if means that an element copied in while the seed was null is not
/// compared with itself.
/// </summary>
public static bool? MaxList(params bool?[] inputList)
{
    bool? maxValueInArray = inputList[0];
    bool? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        else if (elementValue != null)
        {
            if (elementValue.Value.CompareTo(maxValueInArray.Value) > 0)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

/// <summary>
/// Gives false if any non-null element is false. Otherwise it gives true, or null when every
/// element is null.
/// </summary>
public static bool? MinList(params bool?[] inputList)
{
    bool? minValueInArray = inputList[0];
    bool? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        else if (elementValue != null)
        {
            if (elementValue.Value.CompareTo(minValueInArray.Value) < 0)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

/// <summary>
/// Guid values are ordered by Guid.CompareTo. Null handling matches the bool? overloads.
/// </summary>
public static Guid? MaxList(params Guid?[] inputList)
{
    Guid? maxValueInArray = inputList[0];
    Guid? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (maxValueInArray == null)
        {
            maxValueInArray = elementValue;
        }
        else if (elementValue != null)
        {
            if (elementValue.Value.CompareTo(maxValueInArray.Value) > 0)
            {
                maxValueInArray = elementValue;
            }
        }
    }
    return maxValueInArray;
}

public static Guid? MinList(params Guid?[] inputList)
{
    Guid? minValueInArray = inputList[0];
    Guid? elementValue;
    elementValue = null;
    for (int index = 1; index < inputList.Length; index++)
    {
        elementValue = inputList[index];
        if (minValueInArray == null)
        {
            minValueInArray = elementValue;
        }
        else if (elementValue != null)
        {
            if (elementValue.Value.CompareTo(minValueInArray.Value) < 0)
            {
                minValueInArray = elementValue;
            }
        }
    }
    return minValueInArray;
}

/// <summary>
/// Null inputs are skipped, so a concatenation never becomes null. With all inputs null the result
/// is an empty string.
/// </summary>
public static string ConcatIRDB(params string[] inputList)
{
    System.Text.StringBuilder sb = MyStringBuilderCache.Acquire(16);

    foreach (var p in inputList)
    {
        if (p != null)
        {
            sb.Append(p);
        }
    }
    return MyStringBuilderCache.GetStringAndRelease(sb);
}

/// <summary>
/// Unlike ConcatIRDB, a single null input makes the whole result null, which matches SQL-style
/// string addition.
/// </summary>
public static string AddStrings(params string[] inputList)
{
    System.Text.StringBuilder sb = MyStringBuilderCache.Acquire(16);

    foreach (var p in inputList)
    {
        if (p != null)
        {
            sb.Append(p);
        }
        else
        {
            // The early return hands the builder back with Release, just as the normal path does
            // with GetStringAndRelease.
            MyStringBuilderCache.Release(sb);
            return null; 
        }
    }
    return MyStringBuilderCache.GetStringAndRelease(sb);
}


/// <summary>
/// inputList[0] is the amount to age, and inputList[1..] are the bucket amounts in order. The
/// result is the part of the amount that falls in bucket number "bucket". Earlier buckets use up
/// the amount first, and the last bucket gets at most what remains. Example: amount 100 with
/// buckets [30, 50, 40]. Bucket 3 leaves 70, then 20, and returns min(40, 20) = 20. Bucket 2 leaves
/// 70 and returns 50.
/// </summary>
public static decimal agingBucket(
    int bucket, params decimal[] inputList)
{
    decimal baseNumber = inputList[0];
    bool debit = true;

    // A negative amount switches to credit mode, in which signs are mirrored and the running
    // remainder moves up toward zero.
    if (baseNumber < 0)
    {
        debit = false;
    }
    // A bucket below 1, or past the last bucket amount, yields 0 before any arithmetic. An empty
    // inputList still throws on the inputList[0] read above.
    if ((bucket < 1 || bucket >= inputList.Length))
    {
        return 0;
    }
    for (int index = 1; index <= bucket; index++)
    {
        var nextNumber = inputList[index];
        if (debit)
        {
            // In debit mode, a negative value in the target bucket gives 0. Negative values in
            // earlier buckets fall through both branches and are ignored.
            if (index == bucket && nextNumber < 0)
            {
                return 0;
            }
            if (nextNumber >= 0)
            {
                // The target bucket returns the smaller of its value and the amount still left. A
                // zero target value falls out of the loop and returns 0.
                if (index == bucket && nextNumber > 0)
                {
                    if (nextNumber < baseNumber)
                    {
                        return nextNumber;
                    }
                    else
                    {
                        return baseNumber;
                    }
                }
                // An earlier bucket that fits subtracts from the remainder. An earlier bucket
                // larger than the remainder means the amount is used up before the target, so the
                // result is 0. A bucket equal to the remainder sets it to 0, and the next positive
                // bucket then returns 0.
                if (nextNumber > 0 && nextNumber <= baseNumber)
                {
                    baseNumber = baseNumber - nextNumber;
                }
                else if (nextNumber > 0 && baseNumber <= nextNumber)
                {
                    return 0;
                }
            }
        }
        else
        {
            // Credit mode mirrors debit mode: a positive target value gives 0, and positive
            // earlier values are ignored.
            if (index == bucket && nextNumber > 0)
            {
                return 0;
            }
            if (nextNumber <= 0)
            {
                if (index == bucket && nextNumber < 0)
                {
                    // Returns whichever of the target value and the remaining credit is closer to
                    // zero. For amount -100 with buckets [-30, -50] and bucket 2, the remainder
                    // goes to -70, then the result is -50.
                    if (nextNumber > baseNumber)
                    {
                        return nextNumber;
                    }
                    else
                    {
                        return baseNumber;
                    }
                }
                // Subtracting a negative bucket moves the remainder toward zero. A bucket more
                // negative than the remainder means the credit is used up, so the result is 0.
                if (nextNumber < 0 && nextNumber >= baseNumber)
                {
                    baseNumber = baseNumber - nextNumber;
                }
                else if (nextNumber < 0 && baseNumber >= nextNumber)
                {
                    return 0;
                }
            }
        }
    }
    return 0;
}

/// <summary>
/// Double copy of the decimal overload, chosen by the emitted code whenever the function type is
/// not DECIMAL.
/// </summary>
public static double agingBucket(
    int bucket, params double[] inputList)
{
    double baseNumber = inputList[0];
    bool debit = true;

    if (baseNumber < 0)
    {
        debit = false;
    }
    if ((bucket < 1 || bucket >= inputList.Length))
    {
        return 0;
    }
    for (int index = 1; index <= bucket; index++)
    {
        var nextNumber = inputList[index];
        if (debit)
        {
            if (index == bucket && nextNumber < 0)
            {
                return 0;
            }
            // Written as !(x < 0) rather than x >= 0, so a NaN entry enters this branch. Every
            // comparison inside then fails, and the entry is skipped.
            if (!(nextNumber < 0))
            {
                if (index == bucket && nextNumber > 0)
                {
                    if (nextNumber < baseNumber)
                    {
                        return nextNumber;
                    }
                    else
                    {
                        return baseNumber;
                    }
                }
                if (nextNumber > 0 && nextNumber <= baseNumber)
                {
                    baseNumber = baseNumber - nextNumber;
                }
                else if (nextNumber > 0 && baseNumber <= nextNumber)
                {
                    return 0;
                }
            }
        }
        else
        {
            if (index == bucket && nextNumber > 0)
            {
                return 0;
            }
            if (!(nextNumber > 0))
            {
                if (index == bucket && nextNumber < 0)
                {
                    if (nextNumber > baseNumber)
                    {
                        return nextNumber;
                    }
                    else
                    {
                        return baseNumber;
                    }
                }
                if (nextNumber < 0 && nextNumber >= baseNumber)
                {
                    baseNumber = baseNumber - nextNumber;
                }
                else if (nextNumber < 0 && baseNumber >= nextNumber)
                {
                    return 0;
                }
            }
        }
    }
    return 0;
}

/// <summary>
/// Target of CREATE_VECTOR code. compileExpData has already limited the arguments to non-null
/// numeric types, and the emitted casts make them float.
/// </summary>
public static VectorFloat createVector(params float[] inputList)
{
    return new VectorFloat(inputList);
}

/// <summary>
/// Checks a function's argument expressions and returns the function's result type. output carries
/// an error message, and an empty output means success. Each argument's own compileExpData runs
/// first, and any error it reports is passed on with UNDEF.
/// </summary>
public static ExpData compileExpData(
    this FuncOp_NP func, InMemoryDatabase db, InMemoryQuery q,
    List<Expression> expressions, out string output)
{
    output = "";
    ExpData expDatatype = ExpData.UNDEF;
    switch (func)
    {
        case FuncOp_NP.CREATE_VECTOR:
            foreach (Expression exp in expressions)
            {
                output = exp.compileExpData(db, q, false);
                if (output.Length > 0)
                {
                    return ExpData.UNDEF;
                }
                // Nullable numerics are rejected because the vector is built from a non-null
                // float[] and has no way to hold a null element.
                if (exp.expData.isNullableNumericType())
                {
                    output = "Param " + exp.ToString() +
                        " to CREATE_VECTOR needs to be a non null numeric type";
                    return ExpData.UNDEF;
                }
                if (!exp.expData.IsNumeric())
                {
                    output = "Param " + exp.ToString() +
                        " to CREATE_VECTOR has a datatype of " +
                        exp.expData.ToString() + " which is not valid";
                    return ExpData.UNDEF;
                }
            }
            return ExpData.VECTOR_FLOAT;
        case FuncOp_NP.AGINGBUCKET:
            {
                // The result type is the argument type with the highest ExpData ordinal, and it
                // picks decimal or double arithmetic in getCodeFragment.
                if (expressions.Count < 2)
                {
                    output = "The params of the AGINGBUCKET function needs" +
                        " at least 3 parameters.";
                    return ExpData.UNDEF;
                }
                int index = 0;
                foreach (Expression exp in expressions)
                {
                    output = exp.compileExpData(db, q, false);
                    if (output.Length > 0)
                    {
                        return ExpData.UNDEF;
                    }
                    if (!exp.expData.IsNumeric())
                    {
                        output = "The " + (index + 1).ToString() +
                            " parameter to the AGINGBUCKET function needs to be numeric";
                        return ExpData.UNDEF;
                    }
                    if (index == 0)
                    {
                        expDatatype = exp.expData;
                    }
                    else if ((int)exp.expData > (int)expDatatype)
                    {
                        expDatatype = exp.expData;
                    }
                    index++;
                }
                return expDatatype;
            }
        case FuncOp_NP.CONCAT:
            {
                if (expressions.Count < 2)
                {
                    output = "CONCAT Requires at least 2 parameters.";
                    return ExpData.UNDEF;
                }
                foreach (Expression exp in expressions)
                {
                    output = exp.compileExpData(db, q, false);
                    if (output.Length > 0)
                    {
                        return ExpData.UNDEF;
                    }
                    // Any other argument type is accepted, because getCodeFragment converts each
                    // one to a string. The result is always STRING.
                    if (exp.expData == ExpData.BYTE_ARRAY)
                    {
                        output = "CONCAT Cannot take a byte array as input.";
                        return ExpData.UNDEF;
                    }


                }
                return ExpData.STRING;
            }
        // The first argument seeds the result type. Later arguments widen it: numerics through
        // combineNumericType, and a NULL argument makes it nullable. Non-numeric arguments must
        // match the seed, ignoring nullability.
        case FuncOp_NP.MAXLIST:
        case FuncOp_NP.MINLIST:
            {
                string paramName = "MAX";
                if (func == FuncOp_NP.MINLIST)
                {
                    paramName = "MIN";
                }
                int index = 0;
                var hasNullTypes = false; 
                foreach (Expression exp in expressions)
                {
                    output = exp.compileExpData(db, q, false);
                    if (output.Length > 0)
                    {
                        return ExpData.UNDEF;
                    }
                    if (index == 0)
                    {
                        expDatatype = exp.expData;
                        if (expDatatype == ExpData.NULL)
                        {
                            hasNullTypes = true;
                            // The continue skips index++, so index stays 0 and the next argument
                            // becomes the seed instead. Leading NULL arguments are remembered in
                            // hasNullTypes and make the result nullable after the loop.
                            continue;
                        }
                    }
                    else if (expDatatype!=ExpData.STRING && exp.expData == ExpData.NULL)
                    {
                        // A NULL argument after the seed makes a non-string result nullable, so
                        // the nullable MaxList and MinList overloads are emitted. This branch
                        // comes before the numeric check, so NULL is not reported as a non-numeric
                        // type. A STRING seed is not handled here.
                        expDatatype = expDatatype.constructDatatype(true);
                    }
                    else if (expDatatype.IsNumeric())
                    {
                        // A numeric seed requires every later argument to be numeric. The combined
                        // type is then widened step by step, one argument at a time.
                        if (!exp.expData.IsNumeric())
                        {
                            output = "The params of " + paramName + 
                                "LIST contains numeric and non-numeric" +
                                " datatypes. They need to be consistent.";
                            return ExpData.UNDEF;
                        }
                        expDatatype = expDatatype.combineNumericType(exp.expData);
                    }
                    else if (exp.expData.removeNullableType() !=
                        expDatatype.removeNullableType())
                    {
                        // Non-numeric arguments must have the same base type as the seed, ignoring
                        // nullability, or compilation fails.
                        if ((int)exp.expData > (int)expDatatype)
                        {
                            expDatatype = exp.expData;
                        }
                        output = "The params of MAXLIST contain" +
                            " incompatible datatypes. They need to be compatible.";
                        return ExpData.UNDEF;
                    }
                    index++;
                }
                if (expDatatype != ExpData.STRING && hasNullTypes)
                {
                    expDatatype = expDatatype.constructDatatype(true);
                }
                if (expDatatype == ExpData.BYTE_ARRAY)
                {
                    output = "Bytearray is an invalid datatype for " + 
                        paramName + "LIST" ;
                    return ExpData.UNDEF;
                }
                // When every argument is NULL, each one reseeds the type as NULL, so the result is
                // still NULL at this point and is rejected.
                if (expDatatype == ExpData.NULL)
                {
                    output = "Parameters for " + paramName + "LIST cannot" +
                        " all be NULL";
                    return ExpData.UNDEF;
                }
                return expDatatype;
            }
        default:
            return ExpData.UNDEF;
    }
}


    }
    /// <summary>
    /// Size and timestamp of a file, as reported by a GenericFileIO.
    /// </summary>
    public class GenericFileInfo
    {
        /// <summary>
        /// DefaultFileIO fills this from the file's last write time in UTC.
        /// </summary>
        public DateTime FileCreated;
        public long      FileSize;
    }

    

    /// <summary>
    /// GenericFileIO backed by the local file system through System.IO.
    /// </summary>
    public class DefaultFileIO : GenericFileIO
    {
        /// <summary>
        /// Static, so the value returned by copyLazyLoadedFiles is shared by every DefaultFileIO
        /// instance.
        /// </summary>
        public static bool p_copyLazyLoadedFiles = true;
        /// <summary>
        /// Opens read-only and shares read and delete access, so other readers, and deletes or
        /// renames of the file, are not blocked while the stream is open. The caller owns and must
        /// dispose the returned stream.
        /// </summary>
        public System.IO.Stream openFile(string fileName)
        {
            return new System.IO.FileStream(
                fileName, System.IO.FileMode.Open,
                System.IO.FileAccess.Read,
                System.IO.FileShare.Read | System.IO.FileShare.Delete
                );
        }
        public GenericFileInfo getFileInfo(string fileName)
        {
            // FileInfo.Length throws FileNotFoundException if the file does not exist.
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
            var result = new GenericFileInfo()
            {
                FileSize = fileInfo.Length,
                FileCreated = fileInfo.LastWriteTimeUtc
            };
            return result; 
        }
        public bool copyLazyLoadedFiles()
        {
            return p_copyLazyLoadedFiles;
        }
        public string getFileNameWithoutExtension(string fullName)
        {
            return System.IO.Path.GetFileNameWithoutExtension(fullName);
        }
        public bool directoryExists(string data_dir)
        {
            return System.IO.Directory.Exists(data_dir);
        }
        public string[] getDatabaseFiles(string data_dir)
        {
            // Searches only the top level of data_dir for names ending in DBConfig.FileExt, and
            // returns full paths.
            var fileNames = System.IO.Directory.GetFiles(data_dir, "*" + DBConfig.FileExt);
            return fileNames;
        }
        /// <summary>
        /// Tells callers to open at most one stream at a time from this implementation.
        /// </summary>
        public int getMaxSimultaneousStreams()
        {
            return 1;
        }

    }

    /// <summary>
    /// One GROUP BY key traced back to the single table column it uses, for GroupbySimplifier.
    /// </summary>
    internal class GroupbySimplifierItem
    {
        internal string tableName;
        internal string columnName;
        internal string aliasName;
        internal Expression groupExp;
        /// <summary>
        /// True only for a plain column whose distinct value count equals its row count, meaning no
        /// two rows share a value.
        /// </summary>
        internal bool isUnique;
        internal int index;
        /// <summary>
        /// False when the key is a computed expression over one column. Such keys are never treated
        /// as unique.
        /// </summary>
        internal bool dbfield = true;
    }

    /// <summary>
    /// Marks GROUP BY keys as groupSkipable when a unique column from the same table alias already
    /// separates every row that those keys would split.
    /// </summary>
    internal class GroupbySimplifier
    {
        /// <summary>
        /// Keyed by table alias, ignoring case. Each list holds that alias's keys in GROUP BY
        /// order.
        /// </summary>
        Dictionary<string, List<GroupbySimplifierItem>> items =
            new Dictionary<string, List<GroupbySimplifierItem>>(
            StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Works only through side effects on the query's group expressions. With no GROUP BY, a
        /// single key, or a column that cannot be resolved, it returns before flagging anything.
        /// </summary>
        public GroupbySimplifier(InMemoryDatabase db, InMemoryQuery q)
        {
            if (q.getGroupBy() == null)
            {
                return;
            }
            if (q.getGroupBy().Count == 1)
            {
                return;
            }
            int index = 0;
            var fields = new int[q.getGroupBy().Count];


            foreach (Expression exp in q.getGroupBy())
            {
                if (exp.getExpOp() == ExpOp.FIELD)
                {
                    QueryField qf = exp.getQueryField();
                    var columnHandle = q.getColumn(qf);
                    // Stopping here drops the whole pass, so an unresolved column never leaves
                    // keys half-flagged.
                    if (columnHandle == null)
                    {
                        return; 
                    }
                    var item = new GroupbySimplifierItem();
                    item.tableName = columnHandle.getTableName();
                    item.columnName = columnHandle.getColumnName();
                    item.aliasName = qf.table_alias;
                    item.groupExp = exp;
                    // Distinct count equal to row count means every row has its own value.
                    // Grouping by this column already separates all rows of that table.
                    if (columnHandle.getValueCount() == columnHandle.getRowCount())
                    {
                        item.isUnique = true;
                    }
                    item.index = index;
                    addItem(item);
                }
                else
                {
                    Dictionary<string, QueryField> expfields = new Dictionary<string, QueryField>(
                        StringComparer.OrdinalIgnoreCase);
                    var fieldsCount = exp.countExpFields(expfields);
                    // Only expressions that use exactly one field are recorded. Constants and
                    // expressions over several fields are left alone, but still advance index.
                    if (fieldsCount == 1)
                    {
                        QueryField qf = expfields.Values.ElementAt(0);
                        var columnHandle = q.getColumn(qf);
                        if (columnHandle == null)
                        {
                            return;
                        }
                        var item = new GroupbySimplifierItem();
                        item.tableName  = columnHandle.getTableName();
                        item.columnName = columnHandle.getColumnName();
                        item.aliasName  = qf.table_alias;
                        item.groupExp = exp;
                        item.dbfield = false;
                        item.index = index;
                        addItem(item);
                    }
                }
                index++; 
            }
            // Example: GROUP BY c.id, c.name, o.date with c.id unique. Alias c holds [id, name],
            // so name is flagged skipable, and alias o, with a single key, is unchanged.
            foreach (var item in items.Keys)
            {
                var entries = items[item];
                if (entries.Count > 1)
                {
                    // The first unique entry is kept as the grouping key. Every other entry of the
                    // same alias, unique or not, is flagged.
                    int uniqueIndex = -1;
                    int tmpIndex = 0;
                    foreach (var entry in entries)
                    {
                        if (entry.isUnique)
                        {
                            uniqueIndex = tmpIndex;
                            break;
                        }
                        tmpIndex++;
                    }
                    tmpIndex = 0;
                    if (uniqueIndex >= 0)
                    {
                        foreach (var entry in entries)
                        {
                            if (tmpIndex != uniqueIndex)
                            {
                                entry.groupExp.groupSkipable = true;
                            }
                            tmpIndex++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates the alias's list on first use, then appends, so keys keep their GROUP BY order
        /// within each alias.
        /// </summary>
        private void addItem(GroupbySimplifierItem item)
        {
            if (!items.ContainsKey(item.aliasName))
            {
                items.Add(item.aliasName, new List<GroupbySimplifierItem>());
            }
            items[item.aliasName].Add(item);
        }
    }


    /// <summary>
    /// The grouping sets of a query, plus allGroupby, the distinct keys across all of those sets.
    /// </summary>
    public class GroupingSets
    {
        public List<List<Expression>> groupingSets =
            new List<List<Expression>>();

        /// <summary>
        /// Once set, compile does nothing more, so every grouping set must be added before the
        /// first compile for allGroupby to include it.
        /// </summary>
        bool compiled = false;
        public List<Expression> allGroupby;
        /// <summary>
        /// Gathers keys from every set, removes duplicates by their ToString text ignoring case,
        /// and stores a clone of the first occurrence of each. For example, sets (a, b) and (b, c)
        /// give a, b and c.
        /// </summary>
        public void compile()
        {
            if (compiled)
            {
                return;
            }
            allGroupby = new List<Expression>();
            Dictionary<string, Expression> groupby = new Dictionary<string,
                Expression>(StringComparer.OrdinalIgnoreCase);
            foreach (var grouping in groupingSets)
            {
                foreach (var exp in grouping)
                {
                    var expid = exp.ToString();
                    if (!groupby.ContainsKey(expid))
                    {
                        groupby.Add(expid, Expression.Clone(exp));
                    }
                }
            }
            foreach (var exp in groupby.Values)
            {
                allGroupby.Add(exp);
            }
            compiled = true;
        }

        /// <summary>
        /// Clones every expression of every set into a new, uncompiled GroupingSets. allGroupby is
        /// not copied and is rebuilt by calling compile on the clone.
        /// </summary>
        public static GroupingSets Clone(GroupingSets source)
        {
            if (source == null)
            {
                return null;
            }
            var result = new GroupingSets();
            foreach (var grouping in source.groupingSets)
            {
                var newGroup = new List<Expression>();
                foreach (var exp in grouping)
                {
                    newGroup.Add(Expression.Clone(exp));
                }
                result.addGroupingSet(newGroup);
            }
            return result; 
        }
        /// <summary>
        /// Clears only the sets. allGroupby and the compiled flag keep their earlier values.
        /// </summary>
        public void clear()
        {
            groupingSets.Clear();
        }
        public void addGroupingSet(List<Expression> groupingSet)
        {
            groupingSets.Add(groupingSet);
        }
        /// <summary>
        /// Runs compileExpFields on each non-null key of every set, collecting fields into the
        /// shared expfields dictionary, and stops at the first key that reports an error. With no
        /// keys, errors stays empty.
        /// </summary>
        public void compileExpFields(InMemoryDatabase db, InMemoryQuery q,
            Dictionary<string, QueryField> expfields, out string errors, bool validateQF,
            bool setQueryFieldIndexes)
        {
            errors = "";

            foreach (var grouping in groupingSets)
            {
                foreach (var exp in grouping)
                {
                    if (exp != null)
                    {
                        exp.compileExpFields(db, q, expfields, out errors,
                            validateQF, setQueryFieldIndexes);
                        if (errors.Length > 0)
                        {
                            return;
                        }
                    }
                }
            }
        }
    }
}
