/*
 * Prints the hex form of IPClient.getBasePasswordHash for a single password, prefixed with "enc:",
 * then exits the process.
 */
using System;
using System.Threading;
using irdb;

namespace irdbTest
{
    public class PwdHash
    {
        public static void Run(string[] args, CancellationToken token)
        {
            if (args.Length != 1)
            {
                ConLogger.WriteLine("This subprogram takes one parameter. The password you want to be hashed");
                Environment.Exit(-2);
            }

            // BitConverter.ToString produces dash-separated hex pairs such as "0A-1B", and
            // removing the dashes leaves "0A1B".
            String pwHash = BitConverter.ToString(IPClient.getBasePasswordHash(args[0])).Replace("-", "");
            
            Console.WriteLine("enc:" + pwHash);
                                             
            Environment.Exit(0);
        }
    }
}
