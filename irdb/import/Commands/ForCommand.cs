/*
 * Runs a block once per value from the start bound to the end bound, moving by the step (1 by
 * default) in either direction. The counter current stays decimal. Each pass writes it into the
 * declared variable in that variable's own type and reads the variable back afterwards, so a body
 * that assigns to it moves the loop.
 */
using System;
using System.Collections.Generic;

namespace irdb.import
{
    // FOR @v = from TO to [STEP n] ... END FOR
    // @v must be declared with a numeric type; the bounds and the step are
    // evaluated once, before the first pass.
    public class ForCommand : BaseCommand
    {
        public string variableName;
        public ImpExpression fromExp;
        public ImpExpression toExp;
        public ImpExpression stepExp = null;
        public List<Command> commands = new List<Command>();

        public ForCommand(string variableName, ImpExpression fromExp, ImpExpression toExp)
        {
            this.variableName = variableName;
            this.fromExp = fromExp;
            this.toExp = toExp;
        }

        public void setStep(ImpExpression stepExp)
        {
            this.stepExp = stepExp;
        }

        public void addCommand(Command command)
        {
            commands.Add(command);
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        private bool evalNumber(ImpProgram context, ImpExpression exp, string what, out decimal value, out string output)
        {
            bool success;
            value = 0;
            ImpVar var = exp.execute(context, out success, out output);
            if (!success)
                return false;
            if (var.isNull() || !var.getDataType().IsNumeric())
            {
                output = "The " + what + " value of the FOR loop over " + variableName + " must be numeric.";
                return false;
            }
            value = Convert.ToDecimal(var.getValue());
            return true;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            if (!context.variables.ContainsKey(variableName))
            {
                output = "Varible " + variableName + " is not declared in FOR command.";
                return false;
            }
            ImpVar loopVar = context.variables[variableName];
            ImpDataTypes loopType = loopVar.getDataType();
            if (!loopType.IsNumeric())
            {
                output = "The FOR loop variable " + variableName + " must be numeric.";
                return false;
            }

            decimal from, to, step = 1;
            if (!evalNumber(context, fromExp, "start", out from, out output))
                return false;
            if (!evalNumber(context, toExp, "end", out to, out output))
                return false;
            if (stepExp != null && !evalNumber(context, stepExp, "step", out step, out output))
                return false;
            // A zero step is rejected because the counter would never move toward the end bound.
            if (step == 0)
            {
                output = "The STEP of the FOR loop over " + variableName + " cannot be 0.";
                return false;
            }

            // The sign of the step chooses the comparison: 1 TO 10 STEP 3 runs 1, 4, 7, 10, and 5
            // TO 1 STEP -2 runs 5, 3, 1. A start already past the end runs no pass.
            for (decimal current = from; step > 0 ? current <= to : current >= to; current += step)
            {
                switch (loopType)
                {
                    case ImpDataTypes.INT32:
                        // Integer types truncate the fraction while current keeps it, so an INT32
                        // variable with STEP 0.5 sees 1, 1, 2, 2 for the counter values 1, 1.5, 2,
                        // 2.5.
                        loopVar.setValue((int)current);
                        break;
                    case ImpDataTypes.INT64:
                        loopVar.setValue((long)current);
                        break;
                    case ImpDataTypes.DOUBLE:
                        loopVar.setValue((double)current);
                        break;
                    default:
                        loopVar.setValue(current);
                        break;
                }
                // assigned is what the variable held going into the body, in its own type, so only
                // a real change by the body is picked up. For example, setting @i to 20 inside 1
                // TO 10 makes current 20, and adding the step then ends the loop.
                decimal assigned = Convert.ToDecimal(loopVar.getValue());
                // A failing or stopped body ends the loop with empty output; the program then
                // keeps the error the inner command recorded.
                if (!context.executeCommands(commands))
                    return false;
                // the body may have changed the variable
                if (!loopVar.isNull() && Convert.ToDecimal(loopVar.getValue()) != assigned)
                    current = Convert.ToDecimal(loopVar.getValue());
            }
            return true;
        }
    }
}
