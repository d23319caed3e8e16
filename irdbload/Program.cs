namespace irdbload
{
    // irdbload "<conn string>" [/reload] [/unload] [/wait=N]: the library's load program (DBConfig.LoadProg)
    public class Program
    {
        public static void Main(string[] args)
        {
            irdb.load.irdbload.Main(irdb.Util.fixArgsForCore(args));
        }
    }
}
