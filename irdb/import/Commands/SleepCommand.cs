
/*
 * Blocks the running thread for a whole number of seconds given by a numeric expression, and
 * accepts only values from 1 to 2,000,000.
 */
namespace irdb.import;

public class SleepCommand : BaseCommand
{
    public ImpExpression sleepTimeExp;


    public SleepCommand(ImpExpression importTimeOut)
    {
        sleepTimeExp = importTimeOut;
    }

    public override string getCommandDescription(ImpProgram context)
    {
        return "";
    }

    public override bool execute(ImpProgram context, out string output)
    {
        output = "";
        bool worked = true;
        ImpVar impvar = sleepTimeExp.execute(context, out worked, out output);
        if (!worked)
            return false;
        if (impvar.getDataType().IsNumeric())
        {
	        int secondsToSleep = (int)impvar.getValue();
	        // 2,000,000 seconds is 2,000,000,000 ms, which is still below int.MaxValue
	        // (2,147,483,647), so the multiply by 1000 below cannot overflow.
	        if (secondsToSleep > 2000000)
	        {
		        output = "Cannot sleep more than 2,000,000s";
		        return false;
	        }    
	        if (secondsToSleep <= 0)
	        {
		        output = "Time to sleep must be a positive number";
		        return false;
	        }    
	        // The seconds are converted to milliseconds; for example, 30 gives
	        // Thread.Sleep(30000). The wait does not check context.cancellationToken.
	        Thread.Sleep(1000*(int)impvar.getValue());
            return true;
        }
        else
        {
            output = "The first parameter for Sleep Command must be numeric";
            return false;
        }
    }
}
