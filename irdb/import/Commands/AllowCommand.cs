/*
 * Looks up an open datasource by name and turns on one permission flag on its connection.
 */
namespace irdb.import
{
    // ALLOW DROP|TRUNCATE [ON] datasource: lets DROP ... IN datasource and
    // EXPORT drop or empty tables of that datasource
    public class AllowCommand : BaseCommand
    {
        public string datasourceName;
        public bool allowDrop;

        public AllowCommand(string datasourceName, bool allowDrop)
        {
            this.datasourceName = datasourceName;
            this.allowDrop = allowDrop;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Allow " + (allowDrop ? "Drop" : "Truncate") + " on " + datasourceName;
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            // The name is looked up as written; it is not run through context.substitute.
            if (!context.connections.ContainsKey(datasourceName))
            {
                output = "Could not find Datasource " + datasourceName;
                return false;
            }
            UniConnection uniConn = context.connections[datasourceName];
            // Each command sets only one of the two flags and clears neither. Allowing both drop
            // and truncate takes two ALLOW commands.
            if (allowDrop)
                uniConn.allowDrop = true;
            else
                uniConn.allowTruncate = true;
            return true;
        }
    }
}
