/*
 * Without a value, forces a garbage collection now. With a value, it sets
 * InMemoryTable.ForceGCWhenImporting, the row interval that imports use, and 0 turns that off.
 */
namespace irdb.import
{
    // FORCEGC: collects garbage now.
    // FORCEGC n: while importing, collects garbage every n rows (0 turns it off).
    public class ForceGCCommand : BaseCommand
    {
        public ImpExpression rowsExp;

        public ForceGCCommand(ImpExpression rowsExp)
        {
            this.rowsExp = rowsExp;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "ForceGC";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            if (rowsExp == null)
            {
                Util.gcCollect();
                return true;
            }
            bool worked;
            ImpVar impvar = rowsExp.execute(context, out worked, out output);
            if (!worked)
                return false;
            // Only INT32 is accepted, so an INT64 or decimal expression is rejected even when its
            // value is small.
            if (impvar.getDataType() != ImpDataTypes.INT32)
            {
                output = "The parameter of FORCEGC must be an integer.";
                return false;
            }
            int rows = (int)impvar.getValue();
            if (rows < 0)
            {
                output = "The parameter of FORCEGC cannot be negative.";
                return false;
            }
            // The setting is static, so it holds for all programs and PARALLEL lanes in the
            // process until it is set again.
            InMemoryTable.ForceGCWhenImporting = rows;
            return true;
        }
    }
}
