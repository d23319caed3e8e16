/*
 * Declares only a private constructor, so code outside this class cannot create instances.
 */
namespace irdb
{
    public class QueryPlan
    {
        private QueryPlan(InMemoryQuery query, InMemoryDatabase db)
        {
        }
    }
}
