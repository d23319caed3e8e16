namespace irdb.import
{
    /// <summary>
    /// observer hooks called around each command executed during import
    /// </summary>
    public interface IImpExecutionNotifier
    {
        /* invoked before executing a command */
        void BeforeExecute(Command commandToExecute);
        /* invoked after executing a command. the executionStatus parameter
         * indicates whether execution actually took place (true) or not (false) */
        void AfterExecute(Command executedCommand, bool executionStatus);
    }
}
