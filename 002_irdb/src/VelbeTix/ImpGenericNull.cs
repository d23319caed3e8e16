namespace jalrimex
{
    public class ImpGenericNull
    {
        public ImpGenericNull()
        {
        }
    }
}
