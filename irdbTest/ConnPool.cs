/*
 * Declares an empty class with no fields or methods.
 */
using irdb;
using System.Data.SqlClient;
using System.Timers;
using System.Collections.Concurrent;

namespace irdbTest
{
    public class ConnPool
    {
    }
}
