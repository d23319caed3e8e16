using System;
using System.Threading;

namespace irdb
{
    /// <summary>
    /// A flag that is taken while a using block runs: <c>using (flag = new UsableBooleanFlag(true)) { ... }</c>.
    /// Other threads ask isTaken() to learn whether the work is still going on; Dispose() clears it.
    /// </summary>
    public class UsableBooleanFlag : IDisposable
    {
        /// <summary>
        /// The value is 0 or 1. Volatile reads and writes let another thread see the clear made by
        /// Dispose.
        /// </summary>
        private int taken;

        /// <summary>
        /// A flag made this way starts out not taken.
        /// </summary>
        public UsableBooleanFlag()
        {
        }

        public UsableBooleanFlag(bool taken)
        {
            this.taken = taken ? 1 : 0;
        }

        public bool isTaken()
        {
            return Volatile.Read(ref taken) == 1;
        }

        public void Dispose()
        {
            // Dispose only clears the flag; nothing here sets it again, so a disposed flag stays
            // free.
            Volatile.Write(ref taken, 0);
        }
    }
}
