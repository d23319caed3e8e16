/*
 * Assigns the value of an expression either to a declared program variable or to one cell of an
 * in-memory table; which one depends on the constructor used. execute first checks that the target
 * exists and then evaluates the expression. It converts the result to the target's data type
 * through a switch on the destination type and then on the source type. For table targets it then
 * writes the converted value into the column, at the table's current row or at a row given by a
 * second expression. Any failure returns false with a message in output, and no cell is written.
 */
using System.Data.Common;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using System;
using System.Text.Encodings.Web;
using System.Net.Security;
using Parquet;
using LumenWorks.Framework.IO.Csv;
using Antlr4.Runtime.Atn;

namespace irdb.import
{
    public class SetCommand : BaseCommand
    {
        public string variableName;
        public ImpExpression expression;
        public SetCommandType commandType;
        public string tableName, fieldName;
        /// <summary>
        /// Set only by the four-argument constructor; while it is null, the write goes to the
        /// table's current row.
        /// </summary>
        public ImpExpression rowExpression = null;
        /// <summary>
        /// Typed holder for the converted value. For table targets it is replaced on every run with
        /// the column's default ImpVar. For variables it is filled from context.variables on the
        /// first successful run and then kept, so later runs skip the declaration check.
        /// </summary>
        ImpVar destValue = null;

        /// <summary>
        /// VARIABLE form: the name must already be a key in context.variables when execute runs.
        /// </summary>
        public SetCommand(string variableName, ImpExpression expression)
        {
            this.variableName = variableName;
            this.expression = expression;
            commandType = SetCommandType.VARIABLE;
        }
        /// <summary>
        /// TABLE_FIELD form: the value goes to the named column at the table's current row.
        /// </summary>
        public SetCommand(string tableName, string fieldName, ImpExpression expression)
        {
            this.tableName = tableName;
            this.fieldName = fieldName;
            this.expression = expression;
            commandType = SetCommandType.TABLE_FIELD;
        }

        /// <summary>
        /// TABLE_FIELD_WITH_ROW form: the row is taken from rowExpression, which must evaluate to a
        /// number.
        /// </summary>
        public SetCommand(string tableName, string fieldName, ImpExpression rowExpression, ImpExpression expression)
        {
            this.tableName = tableName;
            this.fieldName = fieldName;
            this.rowExpression = rowExpression;
            this.expression = expression;
            commandType = SetCommandType.TABLE_FIELD_WITH_ROW;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }
        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool worked = true;

            if (commandType == SetCommandType.VARIABLE)
            {
                if (destValue == null)
                {
                    // The declaration is checked before evaluation, so an undeclared name fails
                    // without running the expression.
                    if (!context.variables.ContainsKey(variableName))
                    {
                        output = "Varible " + variableName + " is not declared. ";
                        return false;
                    }
                }
            }
            else
            {
                // The table, its compiled state and the column are all checked before the
                // expression runs. A compiled, columnized table is refused here.
                InMemoryTable table = context.db.getTable(tableName);
                if (table == null)
                {
                    output = "Table " + tableName + " does not exist in SET command.";
                    return false;
                }
                if (table.isCompiled == true)
                {
                    output = "Table " + tableName + " is columnized. You cannot call set on a columnized table.";
                    return false;
                }
                InMemoryColumnBase column = table.getColumn(fieldName);
                if (column == null)
                {
                    output = "Column " + fieldName + " does not exist in table " + tableName + " in SET command.";
                    return false;
                }
                // A fresh holder of the column's own data type makes the conversion below aim at
                // the column type. For example, a DOUBLE column turns the string "2.5" into 2.5.
                destValue = column.getDefaultImpVar();
            }

            // If evaluation fails, worked is false and output carries the expression's message, so
            // no conversion or write happens.
            ImpVar srcValue = expression.execute(context, out worked, out output);
            if (worked)
            {
                if (destValue == null)
                    destValue = context.variables[variableName];
                ImpDataTypes destType = destValue.getDataType();
                ImpDataTypes srcType = srcValue.getDataType();
                // A null source only sets the null flag; the destination type is not consulted.
                if (srcValue.isNull())
                    destValue.setNull(true);
                else
                {
        // Switch on the destination type, then on the source type. Pairs that are not listed fall
        // to a default that clears worked and sets a message. A destination type with no case here
        // leaves destValue as it was, with worked still true.
        switch (destType)
        {
            case ImpDataTypes.STRING:
                // Any non-null source is turned into text with ToString.
                destValue.setValue(srcValue.getValue().ToString());
                break;
            case ImpDataTypes.DATETIME:
                switch (srcType)
                {
                    case ImpDataTypes.DATETIME:
                        destValue.setValue(srcValue.getValue());
                        break;
                    case ImpDataTypes.STRING:
                        try
                        {
                            // DateTime.Parse uses the current thread culture. Text it cannot read
                            // throws and ends in the catch below.
                            System.DateTime tempDateTime = System.DateTime.Parse((string)srcValue.getValue());
                            destValue.setValue(tempDateTime);
                        }
                        catch (System.Exception ex)
                        {
                            worked = false;
                            output = "Could not parse " + srcValue.getValue() + " as a DateTime.";
                        }
                        break;
                    case ImpDataTypes.GUID:
                        worked = false;
                        output = "Could not parse " + srcValue.getValue() + " as a DateTime.";
                        break;
                    case ImpDataTypes.INT32:
                    case ImpDataTypes.INT64:
                    case ImpDataTypes.DOUBLE:
                    case ImpDataTypes.DECIMAL:
                        try
                        {
                            // Numbers are read as OLE Automation dates: 0 is 1899-12-30 midnight
                            // and 1.5 is 1899-12-31 noon. Values outside the OADate range throw
                            // and are caught.
                            System.DateTime tempDateTime = System.DateTime.FromOADate(System.Convert.ToDouble(srcValue.getValue()));
                            destValue.setValue(tempDateTime);
                        }
                        catch (System.Exception ex)
                        {
                            worked = false;
                            output = "Could not convert " + srcValue.getValue() + " to a DateTime.";
                        }
                        break;
                    default:
                        worked = false;
                        output = "Could not convert " + srcValue.getValue() + " to a DateTime.";
                        break;
                }
                break;
            case ImpDataTypes.INT32:
                switch (srcType)
                {
                    case ImpDataTypes.DATETIME:
                        // A date source is handed over as its OADate double; for example,
                        // 1900-01-01 midnight gives 2.0.
                        destValue.setValue(((System.DateTime)srcValue.getValue()).ToOADate());
                        break;
                    case ImpDataTypes.GUID:
                        worked = false;
                        output = "Could not parse " + srcValue.getValue() + " as an int.";
                        break;
                    case ImpDataTypes.STRING:
                        int y = 0;
                        // int.TryParse uses the current culture and rejects text outside the Int32
                        // range. For example, "3000000000" leaves worked false with a message.
                        worked = int.TryParse((string)srcValue.getValue(), out y);
                        if (worked)
                            destValue.setValue(y);
                        else
                            output = "Could not parse " + srcValue.getValue() + " as an int. ";
                        break;
                    case ImpDataTypes.INT32:
                    case ImpDataTypes.INT64:
                    case ImpDataTypes.DOUBLE:
                    case ImpDataTypes.DECIMAL:
                        // Numeric sources are passed on as the boxed object, with no conversion in
                        // this method.
                        destValue.setValue(srcValue.getValue());
                        break;
                    default:
                        worked = false;
                        output = "Could not convert " + srcValue.getValue() + " as an int.";
                        break;
                }
                break;
            case ImpDataTypes.INT64:
                switch (srcType)
                {
                    case ImpDataTypes.DATETIME:
                        // A date source is handed over as its OADate double, the same as in the
                        // INT32 branch.
                        destValue.setValue(((System.DateTime)srcValue.getValue()).ToOADate());
                        break;
                    case ImpDataTypes.GUID:
                        worked = false;
                        output = "Could not parse " + srcValue.getValue() + " as a BigInt.";
                        break;
                    case ImpDataTypes.STRING:
                        long x = 0L;
                        // Works like the INT32 branch but with the Int64 range, so "3000000000"
                        // parses here.
                        worked = long.TryParse((string)srcValue.getValue(), out x);
                        if (worked)
                            destValue.setValue(x);
                        else
                            output = "Could not parse " + srcValue.getValue() + " as a long. ";
                        break;
                    case ImpDataTypes.INT32:
                    case ImpDataTypes.INT64:
                    case ImpDataTypes.DOUBLE:
                    case ImpDataTypes.DECIMAL:
                        destValue.setValue(srcValue.getValue());
                        break;
                    default:
                        worked = false;
                        output = "Could not convert " + srcValue.getValue() + " as a long.";
                        break;
                }
                break;

            case ImpDataTypes.DOUBLE:
                switch (srcType)
                {
                    case ImpDataTypes.DATETIME:
                        // A date source is handed over as its OADate double; for example,
                        // 1900-01-02 noon gives 3.5.
                        destValue.setValue(((System.DateTime)srcValue.getValue()).ToOADate());
                        break;
                    case ImpDataTypes.GUID:
                        worked = false;
                        output = "Could not parse " + srcValue.getValue() + " as a Double.";
                        break;
                    case ImpDataTypes.STRING:
                        double d = 0.0;
                        // double.TryParse follows the current culture, so the decimal separator
                        // expected in the text depends on it.
                        worked = double.TryParse((string)srcValue.getValue(), out d);
                        if (worked)
                            destValue.setValue(d);
                        else
                            output = "Could not parse " + srcValue.getValue() + " as a double. ";
                        break;
                    case ImpDataTypes.INT32:
                    case ImpDataTypes.INT64:
                    case ImpDataTypes.DOUBLE:
                    case ImpDataTypes.DECIMAL:
                        destValue.setValue(srcValue.getValue());
                        break;
                    default:
                        worked = false;
                        output = "Could not convert " + srcValue.getValue() + " as a double.";
                        break;
                }
                break;

            case ImpDataTypes.GUID:
                switch (srcType)
                {
                    case ImpDataTypes.STRING:
                        System.Guid g = System.Guid.Empty;
                        // Guid.TryParse accepts the usual 32-digit forms, with or without hyphens
                        // and braces.
                        worked = System.Guid.TryParse((string)srcValue.getValue(), out g);
                        if (worked)
                            destValue.setValue(g);
                        else
                            output = "Could not parse " + srcValue.getValue() + " as a UniqueIdentifier. ";
                        break;
                    case ImpDataTypes.GUID:
                        destValue.setValue((System.Guid)srcValue.getValue());
                        break;
                    default:
                        worked = false;
                        output = "Could not parse " + srcValue.getValue() + " as a UniqueIdentifier.";
                        break;
                }
                break;
            case ImpDataTypes.VECTOR:
                switch (srcType)
                {
                    case ImpDataTypes.STRING:
                        // VectorFloat.constructFromString sets worked itself, and the text format
                        // it accepts is decided there.
                        VectorFloat d = VectorFloat.constructFromString((string)srcValue.getValue(), out worked);
                        if (worked)
                            destValue.setValue(d);
                        else
                            output = "Could not parse " + srcValue.getValue() + " as a Vector. ";
                        break;
                    case ImpDataTypes.VECTOR:
                        destValue.setValue(((VectorFloat)srcValue.getValue()));
                        break;
                    default:
                        worked = false;
                        output = "Could not parse " + srcValue.getValue() + " as a Vector.";
                        break;
                }
                break;
                case ImpDataTypes.DECIMAL:
                    switch (srcType)
                    {
                        case ImpDataTypes.DATETIME:
                            // A date source becomes its OADate double here too.
                            destValue.setValue(((System.DateTime)srcValue.getValue()).ToOADate());
                            break;
                        case ImpDataTypes.STRING:
                            decimal rv = 0;
                            // decimal.TryParse follows the current culture, the same as the double
                            // branch.
                            worked = decimal.TryParse((string)srcValue.getValue(), out rv);
                            if (worked)
                                destValue.setValue(rv);
                            else
                                output = "Could not parse " + srcValue.getValue() + " as a decimal. ";
                            break;
                        case ImpDataTypes.INT32:
                        case ImpDataTypes.INT64:
                        case ImpDataTypes.DOUBLE:
                        case ImpDataTypes.DECIMAL:
                            destValue.setValue(srcValue.getValue());
                            break;
                        default:
                            worked = false;
                            output = "Could not parse " + srcValue.getValue() + " as a Decimal.";
                            break;
                    }
                    break;
                case ImpDataTypes.BOOLEAN:
                    // Booleans are taken only from booleans; text or numbers are refused rather
                    // than read as true or false.
                    if (srcType == ImpDataTypes.BOOLEAN)
                        destValue.setValue(srcValue.getValue());
                    else
                    {
                        worked = false;
                        output = "Could not convert " + srcValue.getValue() + " to a bool.";
                    }
                    break;
                }
                }
            }
            if (worked)
            {
                // For variables the conversion above has already set destValue, so only table
                // targets need a further write.
                if (commandType != SetCommandType.VARIABLE)
                {
                    // The table is looked up again by name; it was already checked to exist before
                    // evaluation.
                    InMemoryTable table = context.db.getTable(tableName);
                    int rowNumber = table.currentRow;
                    if (rowExpression != null)
                    {
                        // The row expression is evaluated after the value expression. If it fails,
                        // its message replaces output and the command returns false.
                        ImpVar rowVar = rowExpression.execute(context, out worked, out output);
                        if (!worked)
                            return false;
                        if (rowVar.getDataType().IsNumeric())
                        {
                            // The dynamic cast converts any boxed numeric type at run time. For
                            // example, a long 7 or a double 7.9 both become 7, where a plain (int)
                            // unbox of a long would throw.
                            rowNumber = (int)(dynamic)rowVar.getValue();
                        }
                        else
                        {
                            output = "The row number in expression " + tableName + "." + fieldName + " needs to be numeric";
                            return false;
                        }
                    }
                    // Valid rows are 0 to rowCount - 1; with rowCount 10, row 10 is rejected.
                    if (rowNumber < 0 || rowNumber >= table.rowCount)
                    {
                        output = "Rownumber " + rowNumber + " is out of range in table " + tableName + ".";
                        return false;
                    }
                    InMemoryColumnBase destColumn = table.getColumn(fieldName);

		            // the column keeps a date as its OADate, and BYTE/SMALLINT/REAL in their own type
		            object fieldValue = destValue.getValue();
		            if (fieldValue is System.DateTime)
		                fieldValue = ((System.DateTime)fieldValue).ToOADate();
		            // Any IConvertible value not already of the column's base type is changed to
		            // that type. For example, an Int32 42 written to an Int16 column becomes the
		            // short 42, while 100000 makes ChangeType throw an OverflowException.
		            if (fieldValue is System.IConvertible && fieldValue.GetType() != destColumn.getBaseType())
		                fieldValue = System.Convert.ChangeType(fieldValue, destColumn.getBaseType());
		            // The holder's null flag is passed with the value so the column can mark the
		            // cell as null.
		            destColumn.setValue(rowNumber, fieldValue, destValue.isNull());
                }
            }
            // For variables this is the result of the conversion; for tables, every failure on the
            // write path has already returned early.
            return worked;
        }
    }
}
