/*
 * Evaluates the connection string and optional class name, checks that the .NET types have a
 * class, closes any earlier datasource with the same name, and opens the new connection. The new
 * connection is stored under the name only if it opened successfully.
 */
namespace irdb.import
{
    // DATASOURCE name <type> 'connection string' [CLASS 'class'] [NOREUSE]
    // Opens the connection when it runs and keeps it in the program's connections.
    public class DatasourceCommand : BaseCommand
    {
        public string datasourceName;
        public DatasourceType datasourceType;
        public ImpExpression connectionString;
        public ImpExpression className;
        public bool reuseConnections;

        public DatasourceCommand(string datasourceName, DatasourceType datasourceType, ImpExpression connectionString, ImpExpression className, bool reuseConnections)
        {
            this.datasourceName = datasourceName;
            this.datasourceType = datasourceType;
            this.connectionString = connectionString;
            this.className = className;
            this.reuseConnections = reuseConnections;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "Datasource " + datasourceName + " " + datasourceType.ToString();
        }

        public override bool execute(ImpProgram context, out string output)
        {
            bool success;
            ImpVar connVar = connectionString.execute(context, out success, out output);
            if (!success)
                return false;
            // A NULL connection string becomes an empty one; otherwise the evaluated text goes
            // through substitution.
            string connStr = connVar.isNull() ? "" : context.substitute(connVar.getValue().ToString());

            string classNameStr = null;
            if (className != null)
            {
                ImpVar classVar = className.execute(context, out success, out output);
                if (!success)
                    return false;
                // A NULL class counts the same as no CLASS clause, so the check below also catches
                // CLASS NULL.
                classNameStr = classVar.isNull() ? null : classVar.getValue().ToString();
            }
            // This check runs before the old connection is touched, so a declaration that fails
            // here leaves an existing datasource of the same name open.
            if ((datasourceType == DatasourceType.DOTNET_PROVIDER || datasourceType == DatasourceType.DOTNET_CONNECTION) && classNameStr == null)
            {
                output = "Datasource " + datasourceName + " of type " + datasourceType.ToString() + " needs a CLASS.";
                return false;
            }

            // Redeclaring a name closes the old connection first. If the new one then fails to
            // open, the name has no connection at all.
            UniConnection existing;
            if (context.connections.TryRemove(datasourceName, out existing))
                existing.Close();

            // The constructor opens the connection and reports failure through success and output.
            // It is given the reuse flag and the program's cancellation token.
            UniConnection uniConn = new UniConnection(datasourceType, connStr, classNameStr, datasourceName, reuseConnections, out success, out output, context.cancellationToken);
            if (!success)
                return false;
            context.connections[datasourceName] = uniConn;
            output = "";
            return true;
        }
    }
}
