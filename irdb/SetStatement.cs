/*
 * Assigns the value of one expression to a declared program variable kept in a shared
 * ConcurrentDictionary of ImpVar entries. The short execute overload finds the variable by name
 * and passes its ImpVar to the long overload. The long overload either reads a literal constant
 * straight from the expression, or wraps the expression in a one-column query and runs it through
 * the InMemoryDatabase with the same variables. Either path produces an object and its ExpData
 * kind, and setValue converts that pair into the ImpVar according to the variable's declared
 * ImpDataTypes. The execute overloads and setValue signal an expected failure by returning false
 * and putting a message in error.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Metrics;

namespace irdb
{
    /// <summary>
    /// Assign a value to a variable.
    /// </summary>
    public class SetStatement
    {
        /// <summary>
        /// Used as the dictionary key in the short execute overload and as the name in error
        /// messages. The long overload overwrites it with a placeholder when it is null.
        /// </summary>
        public string variable;
        /// <summary>
        /// execute and substituteVars dereference this without a null check, so it must be set
        /// before either of them is called.
        /// </summary>
        public Expression expression;

        public void setVariable(string variable)
        {
            this.variable = variable;
        }

        public void setExpression(Expression expression)
        {
            this.expression = expression;
        }

        public SetStatement(string variable, Expression expression)
        {
            this.variable = variable;
            this.expression = expression;
        }

        /// <summary>
        /// Returns null for a null source. Otherwise it builds a new statement with the same
        /// variable name and with the expression passed through Expression.Clone.
        /// </summary>
        public static SetStatement Clone(SetStatement source)
        {
            if (source == null)
            {
                return null;
            }

            return new SetStatement(source.variable, Expression.Clone(source.expression));
        }

        /// <summary>
        /// Delegates entirely to the expression, so the variable name itself is never substituted.
        /// The success flag and error come straight from Expression.substituteVars.
        /// </summary>
        public bool substituteVars(InMemoryDatabase db, InMemoryProgramContext context, ConcurrentDictionary<string, ImpVar> variables, out string error)
        {
            return this.expression.substituteVars(db, context, variables, out error);
        }

        /// <summary>
        /// Evaluates the expression and stores the value in destValue, which the caller has already
        /// resolved. variables is passed on to the database so that the expression can refer to
        /// other variables, and only the query path fills debugText.
        /// </summary>
        public bool execute(InMemoryDatabase db, ConcurrentDictionary<string, ImpVar> variables,  out string error, out string debugText, ImpVar destValue, System.Threading.CancellationToken token)
        {
            debugText = "";

            // A null name is replaced in the field itself, so the placeholder also appears in
            // later error messages from this statement.
            if (variable == null)
            {
                variable = "Exec Statement";
            }
            // These start as null and UNDEF. Every path that reaches setValue replaces both,
            // either from the constant switch or from the query's output column.
            object result = null;
            ExpData resultType = ExpData.UNDEF;
            // Literal constants skip the query engine. The switch pairs each constant op with its
            // getter and the matching ExpData so that setValue can choose a conversion; for
            // example, an INTCONST 5 becomes result 5 with resultType INT.
            if (expression.isSimpleConstant())
            {
                switch (expression.getExpOp())
                {
                    case ExpOp.INTCONST:
                        result = expression.getIntConst();
                        resultType = ExpData.INT;
                        break;
                    case ExpOp.LONGCONST:
                        result = expression.getLongConst();
                        resultType = ExpData.LONG;
                        break;
                    case ExpOp.STRINGCONST:
                        result = expression.getStringConst();
                        resultType = ExpData.STRING;
                        break;
                    case ExpOp.DECIMALCONST:
                        result = expression.getDecimalConst();
                        resultType = ExpData.DECIMAL;
                        break;
                    case ExpOp.BOOLCONST:
                        result = expression.getBoolConst();
                        resultType = ExpData.BOOLEAN;
                        break;
                    case ExpOp.DATECONST:
                        result = expression.getDateConst();
                        resultType = ExpData.DATE;
                        break;
                    case ExpOp.REALCONST:
                        result = expression.getRealConst();
                        resultType = ExpData.DOUBLE;
                        break;
                    case ExpOp.GUIDCONST:
                        result = expression.getGuidConst();
                        resultType = ExpData.GUID;
                        break;
                    case ExpOp.VECTOR_FLOAT_CONST:
                        result = expression.getVectorFloatConst();
                        resultType = ExpData.VECTOR_FLOAT;
                        break;
                    // A simple constant with any other op fails here, and the expression's text is
                    // included in the message.
                    default:
                        error = "Cannot evaluate expression " + expression.ToString();
                        return false;

                }

            }

            else
            {
                // Scalar functions are rejected outright instead of being sent down the query
                // path.
                if (expression.getExpOp() == ExpOp.SCALAR_FUNCTION)
                {
                    error = "Function should not appear here";
                    // SHouldn't happen
                    return false;
                }

                // A literal NULL marks the variable null without any type check, so this succeeds
                // for every declared type.
                if (expression.getExpOp() == ExpOp.NULL)
                {
                    // setting a value to the literal NULL returns successfully (sets the variable to being NULL)
                    destValue.setNull(true);
                    error = "";
                    return true;
                }

                // need to execute as a predicate
                InMemoryQuery query = new InMemoryQuery();
                // The expression becomes the only column of the query, under the output name
                // outputColumn. The query's string form is what db.execute runs, and it receives
                // the same variables so that references inside the expression resolve.
                SelectColumn col = new SelectColumn();
                col.setSimpleExpression(expression);
                col.setOutputName("outputColumn");
                query.addColumn(col);
                string resultQuery = query.ToString();
                InMemoryTable tbl = db.execute( resultQuery, variables, out error, out debugText, token);
                // Temp tables created for the query are dropped on both the error path and the
                // success path. The error text is left unchanged for the caller to report.
                if (error.Length > 0)
                {
                    // we allow the caller to display it..
                    query.dropTempTables(db);
                    return false;
                }

                // pull the result
                InMemoryColumnBase outputColumn = tbl.getColumn(0);
                // Only row 0 of column 0 is read, so any further rows in the result table are
                // ignored.
                result = outputColumn.getValueObj(0);
                ExpData resType = outputColumn.getBaseExpData();
                // The temp tables are dropped only after the value and the column have been taken
                // from the table.
                query.dropTempTables(db);

                // A null result succeeds with destValue set to null. error is already empty here,
                // because the length check above passed.
                if (outputColumn.isRowNull(0))
                {
                    // we allow you to set a value to null. It sets the variable to null, and returns success
                    destValue.setNull(true);
                    return true;
                }
                // The column's base type, not the expression, chooses the conversion branch in
                // setValue.
                resultType = outputColumn.getBaseExpData();
            }

            destValue.getDataType();

            // handle the type mismatches ...
            return setValue(destValue, out error, resultType, result, variable);
        }

        /// <summary>
        /// Used when only the name is known. An undeclared name fails before the database is
        /// touched; otherwise the stored ImpVar becomes destValue for the overload above.
        /// </summary>
        public bool execute(InMemoryDatabase db, ConcurrentDictionary<string, ImpVar> variables, out string error, out string debugText,  System.Threading.CancellationToken token)
        {
            debugText = "";

            // look up the variable
            if (!variables.ContainsKey(variable))
            {
                error = "Variable " + variable + " has not been declared.";
                return false;
            }
            ImpVar foundValue = variables[variable];

            return execute(db, variables, out error, out debugText, foundValue, token);
        }

        /**
         * Set the keyword to a value. IF the types do not match...
         * There are times when the types to not match, but setStatements dont have visibility over the 
         * types in the query.
         *
         */
        public static bool setValue(ImpVar destValue, out string error, ExpData resultType, object result)
        {
           // Behaves like the five-argument overload with no variable name, so the name part of
           // any error message is empty.
           return setValue(destValue, out error, resultType, result, null);
        }

        /// <summary>
        /// Dispatches on the destination's declared type first and on resultType second. Each
        /// rejected combination returns false with a message, and the variable name is used only
        /// inside those messages.
        /// </summary>
        public static bool setValue(ImpVar destValue, out string error, ExpData resultType, object result, string variable)
        {
            error = "";
            if (variable == null)
            {
                variable = "";
            }
           
            

            // Being conservative and only doing it when there is an exact datatype match
            // Someitmes you just have type conversions. SO we do it manually here, where we control it.
            switch (destValue.getDataType())
            {
                // Strings must pass Guid.TryParse. A GUID result is passed through dynamic, so the
                // setValue overload is chosen from the runtime type of result.
                case ImpDataTypes.GUID:
                    switch (resultType)
                    {
                        case ExpData.STRING:
                            Guid parsed = Guid.Empty;
                            if (Guid.TryParse((string)result, out parsed))
                            {
                                destValue.setValue(parsed);
                            }
                            else
                            {
                                error = "Could not parse " + result.ToString() + " as a UniqueIdentifier. ";
                                return false;
                            }
                            break;

                        case ExpData.GUID:
                            destValue.setValue((dynamic)result);
                            break;
                        default:
                            error = "That datatype cannot be converted to the datatype of " + variable;
                            return false;
                    }
                    break;

                // Every result kind is accepted by calling ToString; for example, an int 12 is
                // stored as the string "12".
                case ImpDataTypes.STRING:
                    destValue.setValue(result.ToString());
                    break;

                // Only a BOOLEAN result is accepted, and strings such as true are not parsed.
                case ImpDataTypes.BOOLEAN:
                    if (resultType == ExpData.BOOLEAN)
                    {
                        destValue.setValue((bool)result);
                    }
                    else
                    {
                        error = "Current that datatype cannot be converted to a boolean variable when evaluating variable " + variable;
                        return false;
                    }
                    break;

                case ImpDataTypes.DATETIME:
                    switch (resultType)
                    {
                        // DateTime.Parse follows the current culture's date formats, and any
                        // exception it throws becomes a false return with a message.
                        case ExpData.STRING:
                            try
                            {
                                DateTime parsedDate = DateTime.Parse((string)result);
                                destValue.setValue(parsedDate);
                               
                            }
                            catch (Exception e)
                            {
                                error = "Could not parse " + result?.ToString() + " as a DateTime.";
                                return false;
                            }

                            break;

                        case ExpData.BYTE:
                        case ExpData.SHORT:
                        case ExpData.INT:
                        case ExpData.LONG:
                        case ExpData.DECIMAL:
                        case ExpData.DOUBLE:
                        case ExpData.DATE:
                            // dont do any conversion, this handles the case where there is a DateTime obj, which is not a primitive type
                            if (result is DateTime)
                            {
                                destValue.setValue((DateTime)result);
                            }
                            else
                            {
                                try
                                {
                                    DateTime parsed = DateTime.FromOADate(Convert.ToDouble(result));
                                    destValue.setValue(parsed);

                                }
                                catch (Exception e)
                                {
                                    error = "Could not convert " + result?.ToString() + " to a DateTime.";
                                    return false;
                                }
                            }
                            break;

                        default:
                            error = "That datatype cannot be converted to the datatype of " + variable;
                            return false;
                    }
                    break;

                // Strings go through int.TryParse. Numeric kinds and DATE are handed to setValue
                // through dynamic, so the overload is chosen at run time from the actual type of
                // result; for example, a decimal 3.5 calls the decimal overload even though the
                // variable is INT32.
                case ImpDataTypes.INT32:

                    switch (resultType)
                    {
                        case ExpData.STRING:
                            int p = 0;
                            if (int.TryParse((string)result, out p))
                            {
                                destValue.setValue(p);
                            }
                            else
                            {
                                error = "Could not parse " + result.ToString() + " as an int. ";
                                return false;
                            }
                            break;

                        case ExpData.BYTE:
                        case ExpData.SHORT:
                        case ExpData.INT:
                        case ExpData.LONG:
                        case ExpData.DECIMAL:
                        case ExpData.SINGLE:
                        case ExpData.DOUBLE:
                        case ExpData.DATE:
                            destValue.setValue((dynamic)result);
                            break;

                        default:
                            error = "That datatype cannot be converted to the datatype of " + variable;
                            return false;
                    }
                    break;


                // Follows the same pattern as INT32, with long.TryParse for strings and runtime
                // overload selection for numeric kinds.
                case ImpDataTypes.INT64:
                    

                    switch (resultType)
                    {
                        case ExpData.STRING:
                            long p = 0;
                            if (long.TryParse((string)result, out p))
                            {
                                destValue.setValue(p);
                            }
                            else
                            {
                                error = "Could not parse " + result.ToString() + " as a long. ";
                                return false;
                            }
                            break;

                        case ExpData.BYTE:
                        case ExpData.SHORT:
                        case ExpData.INT:
                        case ExpData.LONG:
                        case ExpData.DECIMAL:
                        case ExpData.SINGLE:
                        case ExpData.DOUBLE:
                        case ExpData.DATE:
                            destValue.setValue((dynamic)result);
                            break;

                        default:
                            error = "That datatype cannot be converted to the datatype of " + variable;
                            return false;
                    }
                    break;

                // Follows the same pattern, with double.TryParse, which reads the string using the
                // current culture's number format.
                case ImpDataTypes.DOUBLE:
                    switch (resultType)
                    {
                        case ExpData.STRING:
                            double p = 0;
                            if (double.TryParse((string)result, out p))
                            {
                                destValue.setValue(p);
                            }
                            else
                            {
                                error = "Could not parse " + result.ToString() + " as a double. ";
                                return false;
                            }
                            break;

                        case ExpData.BYTE:
                        case ExpData.SHORT:
                        case ExpData.INT:
                        case ExpData.LONG:
                        case ExpData.DECIMAL:
                        case ExpData.SINGLE:
                        case ExpData.DOUBLE:
                        case ExpData.DATE:
                            destValue.setValue((dynamic)result);
                            break;

                        default:
                            error = "That datatype cannot be converted to the datatype of " + variable;
                            return false;
                    }
                    break;
                // Follows the same pattern, with decimal.TryParse for strings and runtime overload
                // selection for every numeric kind and DATE.
                case ImpDataTypes.DECIMAL:
                    switch (resultType)
                    {
                        case ExpData.STRING:
                            decimal p = new decimal();
                            if (decimal.TryParse((string)result, out p))
                            {
                                destValue.setValue(p);
                            }
                            else
                            {
                                error = "Could not parse " + result.ToString() + " as a decimal. ";
                                return false;
                            }
                            break;

                        case ExpData.BYTE:
                        case ExpData.SHORT:
                        case ExpData.INT:
                        case ExpData.LONG:
                        case ExpData.DECIMAL:
                        case ExpData.SINGLE:
                        case ExpData.DOUBLE:
                        case ExpData.DATE:
                            destValue.setValue((dynamic)result);
                            break;

                        default:
                            error = "That datatype cannot be converted to the datatype of " + variable;
                            return false;
                    }
                    break;

                // Strings are parsed by VectorFloat.constructFromString, which reports success
                // through its out flag. A VECTOR_FLOAT result is passed through unchanged, and
                // every other kind is rejected.
                case ImpDataTypes.VECTOR:
                    switch (resultType)
                    {
                        case ExpData.STRING:
                            VectorFloat parsedVector = null;
                            bool vectorConversionWorked;
                            parsedVector = VectorFloat.constructFromString((string)result, out vectorConversionWorked);
                            if (vectorConversionWorked)
                            {
                                destValue.setValue(parsedVector);
                            }
                            else
                            {
                                error = "Could not parse " + result.ToString() + " as a Vector. ";
                                return false;
                            }
                            break;

                        case ExpData.VECTOR_FLOAT:
                            destValue.setValue((dynamic)result);
                            break;
                        default:
                            error = "That datatype cannot be converted to the datatype of " + variable;
                            return false;
                    }
                    break;

            }

            // Reached after every successful branch. It is also reached when the destination type
            // has no case above, in which case destValue is left unchanged and the call still
            // reports success.
            error = "";
            return true;

        }

    }
}
