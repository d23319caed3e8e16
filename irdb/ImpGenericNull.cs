/*
 * Empty marker type stored as the value of NULL-typed variables.
 */
namespace irdb
{
    public class ImpGenericNull
    {
        public ImpGenericNull()
        {
        }
    }
}
