/*
 * Sets the database collation from the text of an evaluated expression, through the static
 * InMemoryDatabase.setCollation. The command is refused once the current database holds any table,
 * and a name that setCollation rejects gives a false result.
 */
namespace irdb.import
{
    public class SetCollationCommand : BaseCommand
    {
        public ImpExpression expression;

        public SetCollationCommand(ImpExpression expression)
        {
            this.expression = expression;
        }

        public override string getCommandDescription(ImpProgram context)
        {
            return "";
        }

        public override bool execute(ImpProgram context, out string output)
        {
            output = "";
            bool success = false;
            var evalResult = expression.execute(context, out success, out output);
            if (success)
            {
                // Check if any tables were created.
                if (context.db.containsTables())
                {
                    output= "The database you are importing into already has tables present. You cannot run a SET COLLATION Command after importing some tables. ";
                    return false;

                }
                
                string collationString = evalResult.getValue().ToString();
                // The boolean from setCollation decides acceptance; the string is passed on as
                // given.
                success = InMemoryDatabase.setCollation(collationString);
                if (!success)
                {
                    output = "Could not set Collation to " + collationString;
                    return false;
                }
            }

            return success;
        }
    }
}
