using System;


namespace irdb
{
    /// <summary>
    ///  A simple timer.
    ///  Takes a label in the constructor that is used when displaying
    ///  total elapsed time.
    ///  May be started, stopped multiple times. All Elapsed times will
    ///  be cumulative.
    /// </summary>
    public class Timer
    {
        /// <summary>
        /// Ticks of 100 ns, summed over every start/stop pair and addElapsed call until reset.
        /// </summary>
        long elapsed;
        long lastStarted;

        string timerName = "";

        public Timer(string name)
        {
            timerName = name;
        }

        /// <summary>
        ///     Timer without a label, used where only the elapsed ticks are wanted
        /// </summary>
        public Timer()
        {
        }

        /// <summary>
        ///      Start timer
        /// </summary>
        public void start()
        {
            // A second start without a stop moves the start point, so the time before it is not
            // counted.
            lastStarted = DateTime.Now.Ticks;
        }

        /// <summary>
        ///     Stop the timer and add elapsed ticks to the total
        /// </summary>
        public void stop()
        {
            // Adds only the span since the last start. lastStarted is then zeroed until the next
            // start.
            elapsed += DateTime.Now.Ticks - lastStarted;
            lastStarted = 0;
        }

        /// <summary>
        ///     Add the elapsed time of another timer to this one
        ///     (timers of parallel tasks are summed into shared timers, so this is atomic)
        /// </summary>
        public void addElapsed(Timer t)
        {
            if (t != null)
                addElapsed(t.getElapsed());
        }

        /// <summary>
        ///     Add a number of ticks to the elapsed time
        /// </summary>
        public void addElapsed(long ticks)
        {
            System.Threading.Interlocked.Add(ref elapsed, ticks);
        }

        /// <summary>
        ///     Total elapsed ticks (100 ns units)
        /// </summary>
        public long getElapsed()
        {
            return System.Threading.Interlocked.Read(ref elapsed);
        }

        /// <summary>
        ///     Clear the elapsed time
        /// </summary>
        public void reset()
        {
            System.Threading.Interlocked.Exchange(ref elapsed, 0);
            lastStarted = 0;
        }



        /// <summary>
        ///  Displays total elapsed time with the timer's label.
        /// </summary>
        public void displayTimings()
        {
            // Ticks divided by 10,000,000 give seconds, e.g. 25,000,000 ticks prints 2.5.
            Console.WriteLine("{0} Timer : {1}", timerName, elapsed / 10000000.0);
        }
    }
}
