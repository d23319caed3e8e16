/*
 * Closes a named datasource and forgets it.
 */
namespace irdb.import
{
    // CLOSE datasource
    public class CloseCommand : BaseCommand
    {
        public string datasourceName;

        public CloseCommand(string datasourceName)
        {
            this.datasourceName = datasourceName;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Close " + datasourceName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            UniConnection uniConn;
            // The entry is taken out of the program's connections before it is closed. This frees
            // the name for a later DATASOURCE command to reuse.
            if (!context.connections.TryRemove(datasourceName, out uniConn))
            {
                output = "Could not find Datasource " + datasourceName + " to close.";
                return false;
            }
            uniConn.Close();
            return true;
        }
    }
}
