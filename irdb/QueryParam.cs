/*
 * Holds a single query parameter value as a string, set at construction or later.
 */
namespace irdb
{
    public class QueryParam
    {
        public string stringValue;       
        public QueryParam()
        {
        }
        public QueryParam(string paramValue)
        {
            stringValue = paramValue;
        }
    }
}
